/*
 * Market kinds, each carrying a Description attribute that holds its display text.
 */
namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums;

using System.ComponentModel;

public enum MarketType
{
    [Description("Undefined")]
    Undefined = 0,
    [Description("Moneyline")]
    Moneyline = 1,
    [Description("Spread")]
    Spread = 2,
    [Description("OverUnder")]
    OverUnder = 3,
    [Description("HomeTeamTotal")]
    HomeTeamTotal = 4,
    [Description("AwayTeamTotal")]
    AwayTeamTotal = 5,
    /// <summary>
    /// The description "MultiWay" is shorter than the member name, so code reading descriptions
    /// gets "MultiWay".
    /// </summary>
    [Description("MultiWay")]
    MultiWayHeadToHead = 6,
}

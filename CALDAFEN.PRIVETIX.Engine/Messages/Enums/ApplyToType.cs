/*
 * Market categories a setting can target, with zero meaning all markets.
 */
namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    public enum ApplyToType
    {
        AllMarkets = 0,
        MoneyLine = 1,
        Spread = 2,
        Totals = 3,
        TeamsTotals = 4,
        MultiWay = 5,
    }
}

/*
 * Carries one open wager as a mutable record: ticket and wager identifiers, placement data, money
 * amounts, wager type, event text and an optional array of OpenBetDetail lines for the games it
 * covers.
 */
#region Using Directives

using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

#endregion

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record OpenBet()
{
    public int TicketNumber { get; set; }
    public int IdWager { get; set; }
    public int PhoneLine { get; set; }
    public DateTime PlacedDate { get; set; }
    /// <summary>
    /// The null! initializers only silence nullable warnings; these strings stay null until a
    /// caller or deserializer assigns them.
    /// </summary>
    public string HeaderDescription { get; set; } = null!;
    public string HeaderDescriptionLang { get; set; } = null!;
    public float IfBetRiskAmount { get; set; }
    public float RiskAmount { get; set; }
    public float WinAmount { get; set; }
    public int Result { get; set; }
    public int IfParent { get; set; }
    public int IfChild { get; set; }
    public int Epos { get; set; }
    public int OpenPlay { get; set; }
    public int IdWagerType { get; set; }
    public int IfBetWagerType { get; set; }
    public CWagerType WagerType { get; set; }
    public string Ip { get; set; } = null!;
    public int Play { get; set; }
    public string LoginName { get; set; } = null!;
    public int IdEvent { get; set; }
    public string EventDesc { get; set; } = null!;
    public string GameDescription { get; set; } = null!;
    /// <summary>
    /// Record equality compares this array by reference, so equal detail contents alone don't make
    /// two OpenBets equal.
    /// </summary>
    public OpenBetDetail[]? BetDetails { get; set; }
}

// Stand-in replacement of the maker's wagering calculation library, written from its callers in ClientsCore.
namespace CALDAFEN.Wagering.BetCalculation.Models;

/// <summary>
/// Which amount the player entered. Each value has the aliases its callers use; the byte value
/// goes to the server as RiskWin (1 = risk entered, 2 = win entered).
/// </summary>
public enum RiskOrWinType : byte
{
    Risk = 1,
    RiskAmount = Risk,
    /// <summary>The amount is the risk; the to-win is computed.</summary>
    TO_WIN = Risk,
    ToWin = 2,
    WinAmount = ToWin,
    /// <summary>The amount is the desired win; the risk is computed.</summary>
    TO_RISK = ToWin
}

public enum WagerType
{
    STRAIGHTBET,
    IfWinOnly,
    IfWinOrTie,
    ReverseWin,
    ReverseAction,
    Teaser
}

/// <summary>
/// Parlay payout formula (BetType.ParlayFormula). TrueOdds multiplies the decimal odds of the
/// legs; any other value pays the payout-table row for the number of legs.
/// </summary>
public enum ParlayFormulaType
{
    TrueOdds = 0,
    PayoutTable = 1
}

// Stand-in replacement of the maker's wagering calculation library, written from its callers in ClientsCore.
namespace CALDAFEN.Wagering.BetCalculation.Models;

/// <summary>
/// A straight bet or an if-bet/reverse chain. UseDecimals keeps cents (else whole units);
/// RoundType rounds to the nearest (else down).
/// </summary>
public class Wager
{
    public double AmountWagered { get; set; }
    public bool FreePlay { get; set; }
    /// <summary>Cap on a free play's win; 0 means no cap.</summary>
    public double FreePlayMaxPayout { get; set; }
    public List<Pick> Picks { get; set; } = [];
    public WagerType WagerType { get; set; }
    public bool UseDecimals { get; set; }
    public bool RoundType { get; set; }
}

public class LineCalculated
{
    public double Risk { get; set; }
    public double Win { get; set; }
}

/// <summary>
/// Result of a multi-leg calculation: the largest amount that can be lost and the largest win.
/// </summary>
public class CalculationResult
{
    public double MaxRisking { get; set; }
    public double MaxTowin { get; set; }
}

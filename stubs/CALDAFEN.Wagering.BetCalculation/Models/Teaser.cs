// Stand-in replacement of the maker's wagering calculation library, written from its callers in ClientsCore.
namespace CALDAFEN.Wagering.BetCalculation.Models;

/// <summary>
/// Teaser payout row: the American price paid for a teaser of NumberTeams legs.
/// </summary>
public class TeaserOdd
{
    public int NumberTeams { get; set; }
    public double PayOut { get; set; }
}

/// <summary>
/// A teaser of NumberOfTeams legs paid at its TeaserOdds row. AmountWagered is the risk or the
/// desired win, per RiskOrWinType.
/// </summary>
public class Teaser
{
    public bool FreePlay { get; set; }
    public double FreePlayMaxPayout { get; set; }
    public double AmountWagered { get; set; }
    public List<Pick> Picks { get; set; } = [];
    public RiskOrWinType RiskOrWinType { get; set; } = RiskOrWinType.Risk;
    public WagerType WagerType { get; set; }
    public int NumberOfTeams { get; set; }
    public List<TeaserOdd> TeaserOdds { get; set; } = [];
    public bool UseDecimals { get; set; }
    public bool RoundType { get; set; }
}

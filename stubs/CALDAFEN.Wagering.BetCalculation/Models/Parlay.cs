// Stand-in replacement of the maker's wagering calculation library, written from its callers in ClientsCore.
namespace CALDAFEN.Wagering.BetCalculation.Models;

/// <summary>
/// Payout-table row: the American price paid for a parlay of NumberTeams legs.
/// </summary>
public class ParlayOdd
{
    public int NumberTeams { get; set; }
    public double PayOuts { get; set; }
}

/// <summary>
/// A sport flagged as basic; a parlay with a leg of a sport flagged not basic is paid at true odds.
/// </summary>
public class BasicSport
{
    public string IdSport { get; set; } = "";
    public bool IsBasicSport { get; set; }
}

/// <summary>
/// A parlay of Picks plus OpenSpots legs still to be filled. Caps on the to-win (0 or null = none):
/// MaxWin and MaxPayOut always, FreePlayMaxPayout on free plays. WagerType holds the caller's
/// wager type enum.
/// </summary>
public class Parlay
{
    public bool FreePlay { get; set; }
    public double FreePlayMaxPayout { get; set; }
    public double AmountWagered { get; set; }
    public int OpenSpots { get; set; }
    public double MaxPayOut { get; set; }
    /// <summary>A leg priced below DefaultPrice counts at DefaultPrice.</summary>
    public bool? LowerUseDefault { get; set; }
    public List<Pick> Picks { get; set; } = [];
    public Enum? WagerType { get; set; }
    public double? MaxWin { get; set; }
    public ParlayFormulaType FormulaType { get; set; }
    public List<ParlayOdd> ParlayOdds { get; set; } = [];
    public bool UseDecimals { get; set; }
    public bool RoundType { get; set; }
    public List<BasicSport> BasicSports { get; set; } = [];
    /// <summary>Cents of juice added to every leg's price at true odds.</summary>
    public int ExtraJuice { get; set; }
    public bool BookUseTrueOdds { get; set; }
    public bool ProfileTrueOddsOptions { get; set; }
    /// <summary>Price of an open spot (and of legs below it when LowerUseDefault); -110 when null.</summary>
    public int? DefaultPrice { get; set; }
}

/// <summary>
/// Every parlay of TotalTeamsInCombinationParlays legs among Picks, each staked AmountWagered.
/// </summary>
public class RoundRobin
{
    public bool FreePlay { get; set; }
    public double FreePlayMaxPayout { get; set; }
    public double ParlayMaxPayOut { get; set; }
    public double AmountWagered { get; set; }
    public bool ParlayLowerUseDefault { get; set; }
    public List<Pick> Picks { get; set; } = [];
    public Enum? WagerType { get; set; }
    public double ParlayMaxWin { get; set; }
    public int TotalTeamsInCombinationParlays { get; set; }
    public ParlayFormulaType ParlayFormulaType { get; set; }
    public List<ParlayOdd> ParlayOdds { get; set; } = [];
    public bool UseDecimals { get; set; }
    public bool RoundType { get; set; }
    public List<BasicSport> BasicSports { get; set; } = [];
    public int ParlayExtraJuice { get; set; }
    public bool ParlayBookUseTrueOdds { get; set; }
    public bool ParlayProfileTrueOddsOptions { get; set; }
}

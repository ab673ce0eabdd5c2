// Stand-in replacement of the maker's wagering calculation library, written from its callers in ClientsCore.
namespace CALDAFEN.Wagering.BetCalculation.Models;

/// <summary>
/// One leg. Price is in American odds. Side and MarketType hold the caller's own enums.
/// </summary>
public class Pick
{
    public int Price { get; set; }
    public RiskOrWinType RiskOrWinType { get; set; } = RiskOrWinType.Risk;
    public string IdSport { get; set; } = "";
    public Enum? Side { get; set; }
    public Enum? MarketType { get; set; }
}

/// <summary>
/// A leg of an if-bet or reverse chain with its own stake (or desired win, per RiskOrWinType).
/// </summary>
public class PickConditional : Pick
{
    public double PickAmount { get; set; }
}

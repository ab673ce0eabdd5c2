
/*
 * Holds one sport's limits for buying spread and total points, keyed by IdSport: purchase maxima,
 * half-point prices, default juice, and the surcharges and permissions for buying on or off 3 and
 * 7.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// As a record, two instances are equal only when every property matches.
/// </summary>
public record PlayerProfileStraightLimit
{
    public string IdSport { get; set; }
    public double SpreadPointsPurchaseMax { get; set; }
    public int SpreadPriceHalfPoints { get; set; }
    public int SpreadJuiceDefault { get; set; }
    public double TotalPointsPurchaseMax { get; set; }
    public int TotalPriceHalfPoints { get; set; }
    public int TotalJuiceDefault { get; set; }
    public int On3Surcharge { get; set; }
    public int Off3Surcharge { get; set; }
    public int On7Surcharge { get; set; }
    public int Off7Surcharge { get; set; }
    public bool SurchargeTwice_3pts { get; set; }
    public bool SurchargeTwice_7pts { get; set; }
    public bool SkipHalfPoint { get; set; }
    public bool CanBuyOn3 { get; set; }
    public bool CanBuyOff3 { get; set; }
    public bool CanBuyOn7 { get; set; }
    public bool CanBuyOff7 { get; set; }
    public double PL_MaxBuyPoints { get; set; }
    public int PL_MaxTeamBuyPoints { get; set; }
}

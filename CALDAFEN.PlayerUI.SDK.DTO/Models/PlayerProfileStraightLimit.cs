/*
 * Holds one per-sport set of point, price, surcharge and buy-permission values as a mutable record
 * with no validation or logic, so record equality compares every property.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record PlayerProfileStraightLimit
{
    /// <summary>
    /// Null unless assigned, since it has no initializer.
    /// </summary>
    public string IdSport { get; set; }
    
    public double SpreadPointsPurchaseMax { get; set; }
    
    public int SpreadPriceHalfPoints { get; set; }
    
    public int SpreadJuiceDefault { get; set; }
    
    public double TotalPointsPurchaseMax { get; set; }
    
    public int TotalPriceHalfPoints { get; set; }
    
    public int TotalJuiceDefault { get; set; }
    
    /// <summary>
    /// Surcharges are plain ints with no range check, so zero or negative values pass through
    /// unchanged.
    /// </summary>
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

/*
 * Holds one bet type's limits, payouts, odds limits and per-sport point values as a mutable record
 * whose properties all have public getters and setters. Because the protected copy constructor is
 * written out, the compiler uses it for `with` expressions, and generated equality and hashing
 * compare all the properties by value.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// BetType
/// </summary>
public record BetType
{
    #region Constructors
    /// <summary>
    /// Copies an existing BetType
    /// </summary>
    /// <param name="original">An existing BetType</param>
    protected BetType(BetType original)
    {
        // Properties are copied one by one, so a property added to the record but not listed here
        // keeps its default value in copies made with `with`.
        this.WagerTypeId = original.WagerTypeId;
        this.SportId = original.SportId;
        this.NumTeams = original.NumTeams;
        this.WagerTypes = original.WagerTypes;
        this.FreePlay = original.FreePlay;
        this.Description = original.Description;
        this.MaxOpenSpots = original.MaxOpenSpots;
        this.MaxRisk = original.MaxRisk;
        this.MaxPayout = original.MaxPayout;
        this.PayOuts = original.PayOuts;
        this.MaxPayoutLimit = original.MaxPayoutLimit;
        this.OddsDefault = original.OddsDefault;
        this.ParlayFormula = original.ParlayFormula;
        this.NFLSide = original.NFLSide;
        this.NFLTotal = original.NFLTotal;
        this.NBASide = original.NBASide;
        this.NBATotal = original.NBATotal;
        this.CFBSide = original.CFBSide;
        this.CFBTotal = original.CFBTotal;
        this.CBBSide = original.CBBSide;
        this.CBBTotal = original.CBBTotal;
        this.MaxPickNumbers = original.MaxPickNumbers;
        this.PLLowerUseDefault = original.PLLowerUseDefault;
        this.FPMaxPayout = original.FPMaxPayout;
        this.IL_AllowChildHigher = original.IL_AllowChildHigher;
        this.FPOddsLimit = original.FPOddsLimit;
        this.IBOddslimit = original.IBOddslimit;
        this.PLOddsLimit = original.PLOddsLimit;
        this.BuyHalfTeaser = original.BuyHalfTeaser;
        this.Buy1Teaser = original.Buy1Teaser;
        this.ExtraJuice = original.ExtraJuice;
    }

    /// <summary>
    /// Make a BetType object
    /// </summary>
    public BetType()
    {
    }
    #endregion
    #region Properties
    public int WagerTypeId { get; set; }
    /// <summary>
    /// The parameterless constructor sets nothing, so SportId and Description stay null until
    /// assigned.
    /// </summary>
    public string SportId { get; set; }
    public int NumTeams { get; set; }
    public SDK.DTO.Types.CWagerType WagerTypes { get; set; }
    public bool FreePlay { get; set; }
    public string Description { get; set; }
    public int MaxOpenSpots { get; set; }
    public decimal MaxRisk { get; set; }
    /// <summary>
    /// MaxPayout is double while MaxRisk, PayOuts and FPMaxPayout are decimal, so arithmetic that
    /// mixes them needs an explicit cast.
    /// </summary>
    public double MaxPayout { get; set; }
    public decimal PayOuts { get; set; }
    /// <summary>
    /// Nullable properties default to null, which generated equality treats as different from zero.
    /// </summary>
    public decimal? MaxPayoutLimit { get; set; }
    public int? OddsDefault { get; set; }
    public int? ParlayFormula { get; set; }
    /// <summary>
    /// Float properties take part in generated equality, so two instances are equal only when each
    /// float matches exactly.
    /// </summary>
    public float NFLSide { get; set; }
    public float NFLTotal { get; set; }
    public float NBASide { get; set; }
    public float NBATotal { get; set; }
    public float CFBSide { get; set; }
    public float CFBTotal { get; set; }
    public float CBBSide { get; set; }
    public float CBBTotal { get; set; }
    public int MaxPickNumbers { get; set; }
    public bool? PLLowerUseDefault { get; set; }
    public decimal FPMaxPayout { get; set; }
    public bool? IL_AllowChildHigher { get; set; }
    public int FPOddsLimit { get; set; }
    public int IBOddslimit { get; set; }
    public int PLOddsLimit { get; set; }
    public int BuyHalfTeaser { get; set; }
    public int Buy1Teaser { get; set; }
    public int ExtraJuice { get; set; }
    #endregion
}

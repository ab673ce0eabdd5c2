using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.Wagering.BetCalculation.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

/// <summary>
/// Shared state for every bet type: amounts, open spots, error and live status.
/// </summary>
public abstract record Bet
{
    public Guid Id { get; set; } = Guid.NewGuid();
        
    public Odd Odd { get; set; } = null!;
        
    public int LastOddVariation { get; set; }

    /// <summary>
    /// Amount wagered
    /// </summary>
    public decimal WagerAmount { get; set; }

    /// <summary>
    /// Amount at risk
    /// </summary>
    public decimal RiskAmount { get; set; }

    /// <summary>
    /// Amount to win
    /// </summary>
    public decimal ToWinAmount { get; set; }

    /// <summary>
    /// Expected Payout => RiskAmount + ToWinAmount
    /// </summary>
    public decimal TotalPayout { get; set; }

    /// <summary>
    /// Returns whether or not this bet has an associated error.
    /// </summary>
    /// <remarks>This constitutes a quick way to check for bet error before placing it.</remarks>
    public bool HasError => Error is not null;

    /// <summary>
    /// General error associated with this bet.
    /// </summary>
    /// <remarks>This error is either related to the ToWin or Risk amounts, but it can be spacific by checking their own <see cref="BetError"/>.</remarks>
    public BetError? Error { get; private set; }
        
    /// <summary>
    /// Whether or not this bet is closed btw
    /// </summary>
    public bool Closed { get; set; }

    public bool FreePlay { get; set; }

    /// <summary>
    /// Sets a value for <see cref="OpenSpots"/> property
    /// </summary>
    /// <param name="openSpots"></param>
    /// <returns><inheritdoc cref="OpenSpots"/></returns>
    public virtual int SetOpenSpots(int openSpots)
    {
        // Zero and negative requests both clear open spots; requests above MaximumOpenSpots are
        // clamped to it, e.g. 120 becomes 99 with the default.
        if (openSpots <= 0)
        {
            OpenSpots = 0;
            return OpenSpots;
        }

        if (openSpots >= MaximumOpenSpots)
        {
            OpenSpots = MaximumOpenSpots;
            return OpenSpots;
        }

        OpenSpots = openSpots;
        return OpenSpots;
    }
        
    /// <summary>
    /// Only derived types in this assembly may set this directly; others go through SetOpenSpots so
    /// the clamp applies.
    /// </summary>
    public int OpenSpots { get; private protected set; }

    /// <summary>
    /// Setting MaximumOpenSpots to zero or less turns open spots off.
    /// </summary>
    public bool AllowOpenSpots => MaximumOpenSpots > 0;

    /// <summary>
    /// The maximum amount of teams allowed for open spots in this bet.
    /// It will come from WagerTypes definition.
    /// </summary>
    /// <remarks>99: no maximum.</remarks>
    public int MaximumOpenSpots { get; set; } = 99;
        
    public CWagerType WagerType { get; private protected set; }
        
    public int WagerTypeId { get; set; }

    /// <summary>
    /// Give the remaining amount field (RiskAmount or ToWinAmount) this bet has been last calculated for.
    /// </summary>
    /// <remarks>It can be use to determine whether or not this bet needs to be calculated based on what has changed.</remarks>
    public RiskOrWinType RiskOrWinType { get; set; } = RiskOrWinType.Risk;

    /// <summary>
    /// Gets or sets the acceptance of changes.
    /// </summary>
    public ChangesType AcceptChanges { get; set; }

    /// <summary>
    /// False whenever Odd, Market or Fixture is null.
    /// </summary>
    public bool IsLive => Odd?.Market?.Fixture?.IsLive is true;

    /// <summary>
    /// Clears amounts, free play, open spots and the error, but keeps Id, Odd and wager type so the
    /// bet can be recalculated.
    /// </summary>
    public virtual void Reset()
    {
        RiskAmount = decimal.Zero;
        ToWinAmount = decimal.Zero;
        WagerAmount = decimal.Zero;
        TotalPayout = decimal.Zero;
        FreePlay = false;
        OpenSpots = 0;
        
        ResetErrorState();
    }

    public void SetErrorState(BetError error)
    {
        Error = error;
    }
    
    public void ResetErrorState()
    {
        Error = null;
    }

    /// <summary>
    /// Two bets count as equal when their hash codes match, which compares Odd and Id.
    /// </summary>
    public virtual bool Equals(Bet? other)
    {
        return GetHashCode() == other?.GetHashCode();
    }

    public override int GetHashCode()
    {
        // Id is a fresh Guid per bet, so two bets on the same odd still hash differently.
        return HashCode.Combine(Odd?.GetHashCode(), Id);
    }
}

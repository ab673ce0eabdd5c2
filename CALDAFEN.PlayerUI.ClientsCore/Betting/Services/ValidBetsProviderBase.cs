using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public abstract class ValidBetsProviderBase<T> : IValidBetsProvider<T>
    where T : IBetManagementService
{
    #region Data Members
    private protected readonly IBetManagementService _betManagementService;
    private protected readonly IOddMovementService _oddMovementService;

    private protected List<Bet> _validBets = [];
    #endregion

    #region Events Members
    public event EventHandler<List<Bet>>? ValidBetsChanged = (s, a) => { };
    #endregion

    #region Constructor
    public ValidBetsProviderBase(
        IBetManagementService betManagementService,
        IOddMovementService oddMovementService
    )
    {
        _betManagementService = betManagementService;
        _oddMovementService = oddMovementService;

        // Runs before the handler is attached, so its result is discarded here; the list stays
        // empty until the first change or GetValidBets call.
        AcquireValidBets();

        // Subscribes for the provider's lifetime; nothing shown unsubscribes.
        _betManagementService.BetsChanged += BetManagementService_BetsChanged;
    }
    #endregion

    #region Main
    #region BetManagementService_BetsChanged
    /// <summary>
    ///     Bet Management Service Bet Changed Event Handler
    /// </summary>
    /// <param name="sender">Event Caller</param>
    /// <param name="e">Event Arguments</param>
    private void BetManagementService_BetsChanged(object? sender, EventArgs e)
    {
        // Clears the old list object first, so a listener still holding the previously raised list
        // sees it emptied.
        _validBets.Clear();

        _validBets = AcquireValidBets();

        // Trigger Valid Bets Changed Event
        ValidBetsChanged?.Invoke(this, _validBets);
    }
    #endregion

    #region AcquireValidBets
    /// <summary>
    ///     Get Valid Bets
    /// </summary>
    /// <returns>
    ///     Valid Bets
    /// </returns>
    private protected virtual List<Bet> AcquireValidBets()
    {
        return _betManagementService.Bets.Where(IsBetValid).ToList();
    }
    #endregion
    #endregion

    #region Behaviours
    #region ClearBets
    /// <summary>
    ///     Clear Bets
    /// </summary>
    /// <param name="deleteBets">
    ///     Delete Bets from Bet Slip
    /// </param>
    public void ClearBets(bool deleteBets)
    {
        if (deleteBets)
        {
            // Removal relies on the service raising BetsChanged to refresh this list; nothing is
            // raised here.
            _betManagementService.RemoveBets(_validBets);
        }
        else
        {
            foreach (var bet in _validBets)
            {
                ClearBet(bet);
            }

            // Bets are reset in place, so the same list is raised again.
            ValidBetsChanged?.Invoke(this, _validBets);
        }
    }
    #endregion

    #region ClearBet
    /// <summary>
    ///     Clear Bet
    /// </summary>
    /// <param name="bet">
    ///     Selected Bet to reset
    /// </param>
    private static void ClearBet(Bet bet)
    {
        bet.Reset();
    }
    #endregion

    #region GetValidBets
    /// <summary>
    ///     Get Valid Bets for placing
    /// </summary>
    /// <returns>
    ///     List of Valid Bets
    /// </returns>
    public virtual List<Bet> GetValidBets()
    {
        // An empty cache is rebuilt on every call, so a slip with no valid bets re-filters each
        // time.
        if (_validBets.Count == 0)
        {
            _validBets = AcquireValidBets();
        }

        return _validBets;
    }
    #endregion
    #endregion

    #region IsBetValid
    private protected static bool IsBetValid(Bet bet)
    {
        // A bet qualifies only with no error, positive wager and win amounts, and an odd that is
        // present and unlocked; a null Odd fails.
        return !bet.HasError
               && bet.WagerAmount > 0
               && bet.ToWinAmount > 0
               && bet.Odd?.Locked == false;
    }
    #endregion

    #region RemoveBets
    public void RemoveBets(List<Bet> bets)
    {
        _betManagementService.RemoveBets(bets);
    }
    #endregion
}

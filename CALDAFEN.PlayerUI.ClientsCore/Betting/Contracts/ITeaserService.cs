/*
 * Declares a disposable teaser service that keeps candidate odds in TeaserOdds and a chosen subset
 * in SelectedTeaserOdds, builds one optional TeaserBet, and tracks the current teaser option as a
 * BetType. A pick is marked chosen or not through SetTeaserSelectedStatus. Separate events report
 * changes to the odds, the selection, the option and the bets, and buy-points options are offered
 * through their own query methods.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;

public interface ITeaserService : IBetManagementService, IDisposable
{		
    List<Odd> TeaserOdds { get; set; }
    List<Odd> SelectedTeaserOdds { get; set; }
    BetType CurrentTeaserOption { get; set; }
    TeaserBet? Teaser { get; set; }
    event EventHandler<List<Odd>>? TeaserOddsChanged;
    event EventHandler? TeaserSelectionChanged;
    /// <summary>
    /// The argument is a nullable BetType, so handlers must accept null.
    /// </summary>
    event EventHandler<BetType?>? TeaserOptionChanged;
    bool AddTeaserItem(Odd odd);
    bool RemoveTeaserItem(Odd odd);
    void SetTeaserSelectedStatus(Odd pick, bool status);
    void NotifyTeaserOptionChanged(BetType teaserOption);
    void ClearTeaserOption();
    event EventHandler<TeaserBet>? BetAdded;
    event EventHandler<TeaserBet>? BetRemoved;
    event EventHandler<TeaserBet> MainTeaserBetChanged;
    void SetOpenSpots();
    int CalculateMaxOpenSpots();
    void NotifyBetsChanged(bool requestSave);
    bool CanTeaser { get; }
    List<BetType> GetTeaserOptions();
    void NotifyTeaserBuyPoints();
    bool CanBuyPoints();
    List<BuyPoints> GetBuyPointsOptions();
}

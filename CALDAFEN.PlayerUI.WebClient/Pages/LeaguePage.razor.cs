/*
 * Renders a league page whose events come either from the league ids or from the slug in the query
 * string, grouped into live, second-half, games and futures tabs. OnParametersSetAsync starts the
 * load unless the authentication lock is active; in that case the Unlocked handler sets a flag,
 * and OnAfterRenderAsync runs the load after the next render. InitialLoadAsync cancels any request
 * still running, fetches all fixtures, resubscribes push notifications for the leagues found,
 * builds the tab list and caches the games and futures sets, which BuildRenderTree reads through
 * GetTabContent to draw the selected tab. Switching tabs fetches a set only while it is not
 * cached, and a closed or disconnected push hub triggers at most three full reloads for the life
 * of the page.
 */
#region Using directives

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.CommonPages.Models;
using CALDAFEN.PlayerUI.ClientsCore.CommonPages.Pages;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Services;
using CALDAFEN.PlayerUI.ClientsCore.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.FixturesComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.FixturesComponents.Components.Base;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;

using TabsComponent = CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Components.Tabs;

#endregion

namespace CALDAFEN.PlayerUI.WebClient.Pages;

[Route("/league")]
public class LeaguePage : ComponentBase, IDisposable
{
    /// <summary>
    /// The tab ids serve as the keys of Tabs, as the cases of the GetTabContent switches and as the
    /// value the Tabs component reports on selection.
    /// </summary>
    private const string _liveTabId = "live";
    private const string _secondHalfTabId = "second-half";
    private const string _gamesTabId = "games";
    private const string _futuresTabId = "futures";

    private bool _loading = true;
    /// <summary>
    /// Null means no unlock is pending. True means the Unlocked event fired, and OnAfterRenderAsync
    /// resets it to null and loads once.
    /// </summary>
    private bool? _unlocked;
    private bool _noItemsRetrieved;
    private bool _loadingTab;
    /// <summary>
    /// An empty value means no tab is chosen yet, and BuildRenderTree then takes the first key of
    /// Tabs.
    /// </summary>
    private string _currentTab = "";

    /// <summary>
    /// A null set means it has not been fetched or the response held no items of that kind, so
    /// selecting its tab in OnFilterChangedAsync fetches it.
    /// </summary>
    private IEventManagerSet _gamesSet;
    private IEventManagerSet _futuresSet;

    private bool _error;
    private string _errorTitle;
    private string _errorMessage;

    /// <summary>
    /// Replaced on every load, so each new request cancels the one before it. Dispose cancels it
    /// without making a new one.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = new();

    /// <summary>
    /// Counts reloads over the whole life of the component and is not reset here. Once it reaches
    /// 3, ReloadAsync returns at once.
    /// </summary>
    private int _reloadCount;
    private const int _reloadMaxCount = 3;

    /// <summary>
    /// Bound from repeated query keys, for example ?id=1&amp;id=2 gives [1, 2]. It is used only
    /// when Slug is null or empty.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int[] LeaguesIds { get; set; } = [];

    [Parameter, SupplyParameterFromQuery(Name = "slug")]
    public string Slug { get; set; }

    [Inject]
    private IEventService EventService { get; set; }

    [Inject]
    private IAuthenticationLock AuthenticationLock { get; set; }

    [Inject]
    private ILogger<SportPage> Logger { get; set; }

    [Inject]
    private IPushNotificationReceiver<Event> PushNotificationReceiver { get; set; }

    [Inject]
    private IUserService UserService { get; set; }

    [Inject]
    private IWagerTypesStore WagerTypesStore { get; set; }

    [Inject]
    private IStringLocalizer<Messages> MessagesLocalizer { get; set; }

    [Inject]
    private IAppSettingsService AppSettingsService { get; set; }

    private Dictionary<string, string> Tabs { get; set; } = new();

    private string PageTitle { get; set; } = "League page";

    /// <summary>
    /// Live requires the feature setting in all cases. For a signed-in user it also requires
    /// EnableLive on the player's live profile, so a null profile counts as disabled.
    /// </summary>
    private bool AllowLive =>
        AppSettingsService.FeaturesSettings.AllowLive &&
        (!UserService.IsAuthenticated || WagerTypesStore.PlayerLiveProfile?.EnableLive == true);

    /// <summary>
    /// With live allowed, every fixture type is requested; otherwise only today's fixtures are
    /// requested.
    /// </summary>
    private FixtureTypeRequest FixtureTypeRequest =>
        AllowLive ? FixtureTypeRequest.All : FixtureTypeRequest.Today;

    protected override void OnInitialized()
    {
        // Both handlers are detached in Dispose.
        AuthenticationLock.Unlocked += AuthenticationLock_Unlocked;
        PushNotificationReceiver.HubConnectionClosed += LeaguePage_HubConnectionClosed;
    }

    /// <summary>
    /// Reloads through ReloadAsync, which applies the reload cap.
    /// </summary>
    private async void LeaguePage_HubConnectionClosed(object sender, EventArgs e)
    {
        await ReloadAsync();
    }

    private async Task ReloadAsync()
    {
        // The cap stops a hub that keeps failing from reloading the page without end.
        if (_reloadCount >= _reloadMaxCount)
        {
            return;
        }

        _reloadCount++;
        _loading = true;
        // Renders the spinner before the awaited load so the old content is not shown during the
        // fetch.
        StateHasChanged();

        await InitialLoadAsync();
        StateHasChanged();
    }

    private void AuthenticationLock_Unlocked(object sender, EventArgs e)
    {
        _unlocked = true;
        StateHasChanged();
    }

    /// <summary>
    /// Runs each time the query parameters change. While the lock is active nothing loads, and
    /// _loading stays true, so the spinner remains.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (!AuthenticationLock.IsLocked)
        {
            await InitialLoadAsync();
        }
        else
        {
            Logger?.LogInformation("Authentication lock is activated, the events will be loaded on deactivation.");
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Locked -> Unlocked
        if (_unlocked == true)
        {
            // Cleared before the await so that a render during the load cannot start a second
            // load.
            _unlocked = null;
            await InitialLoadAsync();
            StateHasChanged();
        }

        // Checked after every render. ReloadAsync renders again, so the reload cap is what stops
        // this from repeating.
        if (PushNotificationReceiver.IsConnected == false)
        {
            await ReloadAsync();
        }
    }

    private async Task InitialLoadAsync()
    {
        _loading = true;
        _error = false;
        // The title is filled again only when a response with items arrives.
        PageTitle = "";

        try
        {
            // Cancels the token an earlier load may still be awaiting on and creates a fresh token
            // for this request.
            CancelDisposeAndRenew(renew: true);

            Logger?.LogInformation("Loading events for league: {leagueId}", LeaguesIds);

            // FixtureSet.All returns games and futures in one response, so both tabs can be built
            // without another request.
            var response = await GetLeagueResponseAsync(FixtureSet.All);

            // An empty response shows the empty view and skips subscriptions and tab building.
            // Tabs and the cached sets keep what an earlier load left.
            if (response.PayloadSize == 0)
            {
                _loading = false;
                _noItemsRetrieved = true;
                StateHasChanged();
                return;
            }

            _noItemsRetrieved = false;
            // The sets of an earlier load are dropped, so this response's leagues are subscribed
            // again after the unsubscribe of all.
            _gamesSet = _futuresSet = null;

            // Both sets are null at this point, so the subscriptions come from the leagues in this
            // response.
            await UpdateNotificationSubscriptions(response);

            // UpdateTabs runs while _gamesSet is still null, so it probes the game tabs with a set
            // built from this response.
            UpdateTabs(response);

            // Only a non-empty collection is cached. An empty one stays null, so selecting its tab
            // fetches it again.
            _gamesSet = response.Games.Count > 0 ? response.GetGamesSet() : null;
            _futuresSet = response.Futures.Count > 0 ? response.GetFuturesSet() : null;

            PageTitle = response.GetTitle();

            _loading = false;
        }
        catch (EventNotFoundException notFoundException)
        {
            _loading = false;

            SetError("Not found", "There are no events in this section.");
            Logger?.LogError(
                "The event was not found. Error message: {errorMessage}",
                notFoundException.Message);
        }
        catch (OperationCanceledException)
        {
            // A canceled load sets no error, because the load that canceled it decides what the
            // page shows.
            _loading = false;

            Logger?.LogInformation("The loading of the league data has been canceled.");
        }
        catch (Exception exception)
        {
            _loading = false;

            SetError("Sorry, I missed!", "An error occurred on the events loading.");
            Logger?.LogError(
                "Error loading events. Error message: {errorMessage}",
                exception.Message);
        }
    }

    private async Task<LeagueResponse> GetLeagueResponseAsync(FixtureSet fixtureSet)
    {
        // A non-empty slug takes precedence over the ids. Both calls pass the current token, so
        // the next load or Dispose can cancel them.
        var leagueResponse = string.IsNullOrEmpty(Slug)
            ? await EventService.GetLeaguesEventsAsync(LeaguesIds, FixtureTypeRequest, fixtureSet, _cancellationTokenSource.Token)
            : await EventService.GetPopularSlugAsync(Slug, FixtureTypeRequest, fixtureSet, _cancellationTokenSource.Token);

        Logger?.LogInformation(
            "Loaded {eventCount} events for league: {leagueId}",
            leagueResponse.PayloadSize,
            LeaguesIds);

        return leagueResponse;
    }

    private void CancelDisposeAndRenew(bool renew)
    {
        // Cancel comes before Dispose so that requests still awaiting the token see the
        // cancellation.
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
        if (renew)
        {
            _cancellationTokenSource = new();
        }
    }

    private void UpdateTabs(LeagueResponse response)
    {
        // Tabs is rebuilt from scratch on each call. The selected tab is reset, so the next render
        // falls back to the first tab.
        Tabs.Clear();
        _currentTab = "";

        // The game tabs are considered in the fixed order live, second half, games. One is added
        // only if its content is not null; for example, a league with no running events gets only
        // second half and games.
        if (response.HasGames || response.Games.Count > 0)
        {
            Dictionary<string, string> tabs = new() {
                { _liveTabId, MessagesLocalizer[Messages.LeaguePage_Tab_live] },
                { _secondHalfTabId, MessagesLocalizer[Messages.LeaguePage_Tab_second_half] },
                { _gamesTabId, MessagesLocalizer[Messages.LeaguePage_Tab_games] }
            };

            var games = _gamesSet ?? response.GetGamesSet();
            foreach (var tab in tabs)
            {
                if (GetTabContent(tab.Key, games) is not null)
                {
                    Tabs.Add(tab.Key, tab.Value);
                }
            }
        }
        else
        {
            Tabs.Remove(_liveTabId);
            Tabs.Remove(_secondHalfTabId);
            Tabs.Remove(_liveTabId);
        }

        if (response.HasFutures || response.Futures.Count > 0)
        {
            // Futures is added without probing its content, so the empty view may appear when it
            // is selected. Tabs was cleared above, so Add finds no existing key here.
            Tabs.Add(_futuresTabId, MessagesLocalizer[Messages.LeaguePage_Tab_futures]);
        }
        else
        {
            Tabs.Remove(_futuresTabId);
        }
    }

    private async Task UpdateNotificationSubscriptions(LeagueResponse response)
    {
        // Unsubscribing every league group first means leagues that have left the page stop
        // sending pushes.
        await PushNotificationReceiver.UnsubscribeAllFromScope(
            NotificationGroupScope.Leagues,
            CancellationToken.None);

        var leagues = new List<League>();
        // The unsubscribe of all also dropped the leagues of a cached set, so those are
        // subscribed again; a set not yet cached comes from the response. A response with no
        // games or futures still yields a set from GetGamesSet or GetFuturesSet here.
        var games = _gamesSet ?? response.GetGamesSet();
        leagues.AddRange(games.GetLeagues());
        var futures = _futuresSet ?? response.GetFuturesSet();
        leagues.AddRange(futures.GetLeagues());

        foreach (var league in leagues)
        {
            // Each league has its own try, so one failed subscription is only logged and the rest
            // are still attempted.
            try
            {
                await PushNotificationReceiver.SubscribeToGroupAsync(
                    NotificationGroupScope.Leagues,
                    league.Id,
                    false,
                    CancellationToken.None);
            }
            catch (Exception exception)
            {
                Logger?.LogError(
                    "Error while trying to connect to the push event notification hub for league id: {leagueId}. Error message: {errorMessage}",
                    league.Id,
                    exception.Message);
            }
        }
    }

    private void SetError(string errorTitle, string errorMessage)
    {
        _error = true;
        _errorTitle = errorTitle;
        _errorMessage = errorMessage;
    }

    /// <summary>
    /// Used by UpdateTabs to probe a tab against a given set before the sets are cached.
    /// </summary>
    private TabContent GetTabContent(string tabId, IEventManagerSet events)
    {
        return tabId switch
        {
            _liveTabId => LoadLive(events),
            _secondHalfTabId => LoadSecondHalf(events),
            _gamesTabId => LoadGames(events),
            _futuresTabId => LoadFutures(events),
            _ => null
        };
    }

    /// <summary>
    /// Used while rendering: it picks the cached set that matches the tab and clears the tab
    /// spinner flag.
    /// </summary>
    private TabContent GetTabContent(string tabId)
    {
        var content = tabId switch
        {
            _liveTabId => LoadLive(_gamesSet),
            _secondHalfTabId => LoadSecondHalf(_gamesSet),
            _gamesTabId => LoadGames(_gamesSet),
            _futuresTabId => LoadFutures(_futuresSet),
            _ => null
        };

        _loadingTab = false;

        return content;
    }

    /// <summary>
    /// Collects, for each league, the live fixtures of events that have not finished. Leagues with
    /// none are left out, and null is returned when no league qualifies, which hides the tab or
    /// shows the empty view.
    /// </summary>
    private static TabContent LoadLive(IEventManagerSet events)
    {
        var leagues = events?.GetLeagues();

        if (leagues is null) return null;

        Dictionary<League, List<Fixture>> content = [];
        foreach (var league in leagues)
        {
            var eventManagerSet = new EventManagerSet()
            {
                Events = [.. events?.GetEventsForLeague(league.Id)
                    .GetLiveEvents()
                    .Where(e => e.Event.State != LiveCompetitionState.Finished)]
            };
            if (eventManagerSet?.Events.Count > 0)
            {
                var fixtures = eventManagerSet.GetLiveFixtures();
                if (fixtures.Count > 0)
                {
                    content.Add(league, fixtures);
                }
            }
        }

        return content.Count switch
        {
            0 => null,
            _ => new(_liveTabId, FixtureDisplayOptions.GridView, content)
        };
    }

    /// <summary>
    /// Builds second-half fixtures for each league from its second-half events that are not
    /// futures. It returns null when no league has any.
    /// </summary>
    private static TabContent LoadSecondHalf(IEventManagerSet events)
    {
        var leagues = events?.GetLeagues();

        if (leagues is null) return null;

        Dictionary<League, List<Fixture>> content = [];
        foreach (var league in leagues)
        {
            var eventManagerSet = new EventManagerSet()
            {
                Events = [.. events?.GetEventsForLeague(league.Id)
                    .GetSecondHalfEvents()
                    .Events
                    .Where(evt => !evt.IsFuture())]
            };

            if (eventManagerSet?.Events.Count > 0)
            {
                var fixtures = eventManagerSet.GetSecondHalfFixtures();
                if (fixtures.Count > 0)
                {
                    content.Add(league, fixtures);
                }
            }
        }

        return content.Count switch
        {
            0 => null,
            _ => new(_secondHalfTabId, FixtureDisplayOptions.GridView, content)
        };
    }

    /// <summary>
    /// Not static, because it logs and reads _currentTab.
    /// </summary>
    private TabContent LoadFutures(IEventManagerSet events)
    {
        if (events is null) return null;

        var leagues = events?.GetLeagues();

        if (leagues is null) return null;

        Dictionary<League, List<Fixture>> content = [];
        foreach (var league in leagues)
        {
            // The period 0 fixtures of each future event are collected and sorted by name within
            // that event.
            var eventManagers = events?.GetEventsForLeague(league.Id).GetFutureEvents();
            if (eventManagers?.Count > 0)
            {
                List<Fixture> fixtures = [];
                foreach (var eventManager in eventManagers)
                {
                    try
                    {
                        var eventFixtures = eventManager.GetFixturesForPeriod(0).OrderBy(fixture => fixture.Name).ToList();
                        if (eventFixtures.Count > 0)
                        {
                            fixtures.AddRange(eventFixtures);
                        }
                    }
                    catch (EventHasNoMarketsException hasNoMarkets)
                    {
                        Logger?.LogInformation(
                            "Error while loading tab {tabId}: The event {eventId} has not markets. Error message: {errorMessage}",
                            _currentTab,
                            eventManager.Id,
                            hasNoMarkets.Message);
                    }
                    catch (EventHasNoFixturesException hasNoFixtures)
                    {
                        Logger?.LogInformation(
                            "Error while loading tab {tabId}: The event {eventId} has not fixtures. Error message: {errorMessage}",
                            _currentTab,
                            eventManager.Id,
                            hasNoFixtures.Message);
                    }
                }

                if (fixtures.Count > 0)
                {
                    content.Add(league, fixtures);
                }
            }
        }

        // Futures use the table display, while the other tabs use the grid.
        return content.Count switch
        {
            0 => null,
            _ => new(_futuresTabId, FixtureDisplayOptions.Table, content)
        };
    }

    /// <summary>
    /// Takes the main fixtures of the events that are not futures and drops the live ones, so a
    /// match in play appears only under the live tab.
    /// </summary>
    private static TabContent LoadGames(IEventManagerSet events)
    {
        var leagues = events?.GetLeagues();

        if (leagues is null) return null;

        Dictionary<League, List<Fixture>> content = [];
        foreach (var league in leagues)
        {
            var eventManagerSet = new EventManagerSet()
            {
                Events = [.. events?.GetEventsForLeague(league.Id)
                    .Events
                    .Where(evt => !evt.IsFuture())]
            };
            if (eventManagerSet?.Events.Count > 0)
            {
                var fixtures = eventManagerSet.GetMainFixtures().Where(fixture => !fixture.IsLive).ToList();
                if (fixtures.Count > 0)
                {
                    content.Add(league, fixtures);
                }
            }
        }

        return content.Count switch
        {
            0 => null,
            _ => new(_gamesTabId, FixtureDisplayOptions.GridView, content)
        };
    }

    /// <summary>
    /// Called by the Tabs component when the user selects a tab. A spinner shows in place of the
    /// content while a missing set is fetched.
    /// </summary>
    private async Task OnFilterChangedAsync(string id)
    {
        _loadingTab = true;
        StateHasChanged();

        try
        {
            // The pattern ends before &&, so each of the game tabs fetches the games set only
            // while it is not cached.
            if (id is _liveTabId or _secondHalfTabId or _gamesTabId && _gamesSet == null)
            {
                var response = await GetLeagueResponseAsync(FixtureSet.Games);
                // UpdateTabs also clears _currentTab, which is set to id again once the fetch
                // ends.
                UpdateTabs(response);

                // The set is cached before the subscription update, so that update uses this set.
                _gamesSet = response.Games.Count > 0 ? response.GetGamesSet() : null;

                await UpdateNotificationSubscriptions(response);
            }

            if (id is _futuresTabId && _futuresSet == null)
            {
                var response = await GetLeagueResponseAsync(FixtureSet.Futures);
                UpdateTabs(response);

                _futuresSet = response.Futures.Count > 0 ? response.GetFuturesSet() : null;

                await UpdateNotificationSubscriptions(response);
            }
        }
        catch (OperationCanceledException)
        {
            Logger?.LogInformation("The loading of the tab {tabId} has been canceled.", id);
        }
        catch (Exception exception)
        {
            SetError("Sorry, I missed!", "An error occurred on the events loading.");
            Logger?.LogError(
                "Error loading the tab {tabId}. Error message: {errorMessage}",
                id,
                exception.Message);
        }

        // Reached after success and after each caught failure, so the tab spinner is always
        // cleared and the chosen tab becomes current.
        _loadingTab = false;
        _currentTab = id;

        StateHasChanged();
    }

    /// <summary>
    /// Output comes in this order of priority: spinner, error, empty view, then the tab strip with
    /// the content of the selected tab.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed constants, one for each source position, which Blazor
        // uses to diff renders.
        if (_loading || AuthenticationLock?.IsLocked == true)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "style", "padding: 120px");
            builder.OpenComponent<Loading>(3);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_error)
        {
            builder.OpenComponent<NotFound>(4);
            builder.AddComponentParameter(5, "Title", _errorTitle);
            builder.AddComponentParameter(6, "Description", _errorMessage);
            builder.CloseComponent();
            return;
        }

        if (_noItemsRetrieved || Tabs.Count == 0)
        {
            builder.OpenComponent<SportEmptyView>(7);
            // The localized text takes the current tab id as a format argument.
            builder.AddComponentParameter(8, "Description", MessagesLocalizer["LeaguePage_Empty", _currentTab].Value);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<TabsComponent>(9);
        builder.AddComponentParameter(10, "SectionTitle", PageTitle is null ? null : DataTypesExtensions.NormalizeDisplayValue(PageTitle));
        builder.AddComponentParameter(11, "TabsNames", Tabs);
        builder.AddComponentParameter(12, "TabSelectedChanged", EventCallback.Factory.Create<string>(this, OnFilterChangedAsync));
        builder.CloseComponent();

        if (_loadingTab)
        {
            builder.OpenComponent<Loading>(13);
            builder.CloseComponent();
            return;
        }

        // The check above guarantees Tabs is not empty here, so the first key exists.
        if (string.IsNullOrEmpty(_currentTab))
        {
            _currentTab = Tabs.FirstOrDefault().Key;
        }

        // The content is rebuilt from the cached sets on every render, and this call also clears
        // _loadingTab.
        var content = GetTabContent(_currentTab);
        if (content is null)
        {
            builder.OpenComponent<SportEmptyView>(14);
            builder.AddComponentParameter(15, "Description", MessagesLocalizer["LeaguePage_Empty", _currentTab].Value);
            builder.CloseComponent();
            return;
        }

        // Stays 0 for every tab except second half. There it comes from the sport of the first
        // fixture's event, and stays 0 when no event is found.
        ushort periodNumber = 0;
        if (_currentTab == _secondHalfTabId)
        {
            var firstEvent = content.LeagueValues.Values.FirstOrDefault()?.FirstOrDefault()?.Event;
            ushort? secondHalfPeriodNumber = firstEvent is null ? null : EventExtensions.GetSecondHalfPeriodNumber(firstEvent.SportId);
            periodNumber = secondHalfPeriodNumber.GetValueOrDefault();
        }

        builder.OpenElement(16, "section");
        builder.AddAttribute(17, "class", "sections");
        foreach (var leagueValue in content.LeagueValues)
        {
            var league = leagueValue.Key;
            var fixtures = leagueValue.Value;
            // Futures rows get no more-wagers link.
            var displayMoreWagersLink = _currentTab != _futuresTabId;

            builder.OpenComponent<FixturesSection>(19);
            builder.AddComponentParameter(20, "Id", league.Id.ToString());
            builder.AddComponentParameter(21, "Fixtures", fixtures);
            builder.AddComponentParameter(22, "Title", league.Name);
            builder.AddComponentParameter(23, "Display", content.DisplayOption);
            builder.AddComponentParameter(24, "ShowFixtureHeaders", ShowFixtureHeaderOptions.All);
            builder.AddComponentParameter(25, "FixtureHeaderTitles", HeaderTitleOptions.Default);
            // Falls back to time zone 0 when the user or the metadata is missing.
            builder.AddComponentParameter(26, "TimeZoneId", UserService?.User?.Metadata?.TimeZoneId ?? 0);
            builder.AddComponentParameter(27, "PeriodNumber", periodNumber);
            builder.AddComponentParameter(28, "DisplayMoreWagersLink", displayMoreWagersLink);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    public void Dispose()
    {
        // Detaches the handlers added in OnInitialized, so a disposed page is no longer reloaded
        // or re-rendered.
        AuthenticationLock.Unlocked -= AuthenticationLock_Unlocked;
        PushNotificationReceiver.HubConnectionClosed -= LeaguePage_HubConnectionClosed;

        // Cancels any request still running without creating a new token source.
        CancelDisposeAndRenew(renew: false);

        GC.SuppressFinalize(this);
    }
}

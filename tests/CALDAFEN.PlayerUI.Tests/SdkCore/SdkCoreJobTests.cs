using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.Tests.SdkCore;

/// <summary>
/// Each 003 service called through its interface against the backend stand-in, one job a test,
/// then the refusals the jobs rest on.
/// </summary>
public class SdkCoreJobTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private static CreateWagerRequest Straight(int playerId, decimal amount) => new()
    {
        IdTransaction = Guid.NewGuid(),
        IdPlayer = playerId,
        WagerType = CWagerType.W_STRAIGHT,
        Picks =
        [
            new WagerPick
            {
                EventId = 1002, FixtureId = 10020, MarketType = MarketType.Spread, PeriodNumber = 0, Side = OddSide.Away,
                Index = 0, ContestantId = 10021, Line = 1.5m, Price = -110, Amount = amount, RiskOrWinType = 1
            }
        ]
    };

    [Fact]
    public async Task LeagueEventsComeAsGamesAndFutures()
    {
        await using StandInHost host = await StandInHost.StartAsync();

        LeagueResponse league = await host.Get<IOddsService<Event>>()
            .GetLeagueEventsAsync([889], 0, 0, FixtureRequestType.All, FixtureSet.All, CancellationToken.None);

        Assert.Equal("NFL", league.Title);
        Assert.Equal([1003u, 1001u, 1002u], league.Games.Select(e => e.Id));
        Assert.Equal(1004u, Assert.Single(league.Futures).Id);
    }

    [Fact]
    public async Task LeagueEventsForAPlayerComePricedByThePlayersProfile()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        var odds = host.Get<IOddsService<Event>>();

        LeagueResponse raw = await odds.GetLeagueEventsAsync([889], 0, 0, FixtureRequestType.All, FixtureSet.All, CancellationToken.None);
        LeagueResponse priced = await odds.GetLeagueEventsAsync([889], 1001, 501, FixtureRequestType.All, FixtureSet.All, CancellationToken.None);

        // player1's profile takes 10 cents off football spreads and truncates money lines at 500.
        int?[] Prices(LeagueResponse league, MarketType type) =>
            league.Games.Single(e => e.Id == 1001).Markets.Single(m => m.Type == type && m.PeriodNumber == 0).Odds!.Select(o => o.Price).ToArray();
        Assert.Equal([-110, -110], Prices(raw, MarketType.Spread));
        Assert.Equal([-120, -120], Prices(priced, MarketType.Spread));
        Assert.Equal([500, -500], Prices(priced, MarketType.Moneyline));
    }

    [Fact]
    public async Task SlugEventsAreTheSportsEventsOfTheRequestedType()
    {
        await using StandInHost host = await StandInHost.StartAsync();

        List<Event> events = await host.Get<IOddsService<Event>>().GetAsync("basketball", 0, 0, 0, FixtureRequestType.PregameOnly);

        Assert.Equal([2001u, 2003u], events.Select(e => e.Id).Order());
    }

    [Fact]
    public async Task NavigationCountsTheEvents()
    {
        await using StandInHost host = await StandInHost.StartAsync();

        NavigationResponse navigation = await host.Get<IOddsService<Event>>().GetNavigationAsync(FixtureRequestType.All, false);

        Assert.Equal(["football:4", "basketball:3", "soccer:4"], navigation.Sports.Select(i => $"{i.Slug}:{i.Amount}"));
        Assert.Equal(["nfl:4", "nba:3", "premier-league:3"], navigation.Popular.Select(i => $"{i.Slug}:{i.Amount}"));
        Assert.All(navigation.Live, item => Assert.Equal(1, item.Amount));
    }

    [Fact]
    public async Task BalanceIsTheSignedInPlayers()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player1", "pass1");

        PlayerBalance? balance = await host.Get<IPlayerBalanceService<PlayerBalance>>().GetBalanceAsync(1001);

        Assert.Equal((1001, 1000d, 55d), (balance!.PlayerId, balance.AvailableBalance, balance.AmountAtRisk));
    }

    [Fact]
    public async Task MetadataAndMessagesAreTheSignedInPlayers()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player2", "pass2");
        var metadata = host.Get<IPlayerMetadataService<PlayerMetadata>>();

        PlayerMetadata player = await metadata.GetMetadataAsync(1002);
        List<PlayerMessage> messages = await metadata.GetPlayerMessagesAsync();

        Assert.Equal(("player2", 'E'), (player.PlayerName, player.LineStyle));
        Assert.Equal("MoneyLineMaxHide", Assert.Single(player.LineProfile!.Profiles).Action.Name);
        Assert.Contains(player.BetType, b => b.WagerTypes == (int)CWagerType.W_PARLAY && b.NumTeams == 3 && b.SportId == "NFL");
        Assert.Equal(3, Assert.Single(messages).IdPlayerMessage);
    }

    [Fact]
    public async Task PlacedWagerIsNotifiedAndFoundInOpenBetsAndHistory()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var wagerNotes = new TaskCompletionSource<WagerStateNotify[]>();
        var balanceNote = new TaskCompletionSource<BalanceChangeMessage>();
        await using IHub<WagerStateNotify[]> wagerHub = host.Get<IHubFactory<WagerStateNotify[]>>().GetHub();
        await using IHub<BalanceChangeMessage> balanceHub = host.Get<IHubFactory<BalanceChangeMessage>>().GetHub();
        wagerHub.On(notes => wagerNotes.TrySetResult(notes));
        balanceHub.On(message => balanceNote.TrySetResult(message));
        await wagerHub.StartAsync(CancellationToken.None);
        await balanceHub.StartAsync(CancellationToken.None);
        await wagerHub.InvokeAsync("AddToPlayerGroup", 1001);
        await balanceHub.InvokeAsync("AddToPlayerGroup", 1001);
        CreateWagerRequest request = Straight(1001, 110);

        WageringRequestResult result = await host.Get<IWageringService<CreateWagerRequest[]>>().PlaceBetAsync(1001, [request]);

        Assert.Equal(WagerState.Completed, result.State);
        WagerStateNotify note = Assert.Single(await wagerNotes.Task.WaitAsync(Wait));
        Assert.Equal((request.IdTransaction.ToString(), WagerState.Completed), (note.IdTransaction, note.WagerState));
        Assert.Equal((110m, 100m), (note.WagerPosted!.Details[0].Risk, note.WagerPosted.Details[0].Win));
        Assert.Equal(1001, (await balanceNote.Task.WaitAsync(Wait)).PlayerId);
        var history = host.Get<IPlayerHistoryService>();
        List<OpenBet> open = await history.GetPlayerOpenBets(1001);
        Assert.Equal(note.WagerPosted.Details[0].TicketNumber, open.Last().TicketNumber.ToString());
        PlayerHistoryBet page = await history.GetAsync(1001, "", "", 0, 1, CancellationToken.None);
        Assert.Equal(("Pending", 110m, 4), (page.Wagers[0].Result, page.Wagers[0].Risk, page.TotalRecords));
        Assert.Equal(890d, (await host.Get<IPlayerBalanceService<PlayerBalance>>().GetBalanceAsync(1001))!.AvailableBalance);
    }

    [Fact]
    public async Task OddsServiceTransformsAFetchedEventForThePlayersProfile()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var odds = host.Get<IOddsService<Event>>();
        Event raw = (await odds.GetAsync(1001u, 0, 0, FixtureRequestType.All))!;
        PlayerMetadata player = await host.Get<IPlayerMetadataService<PlayerMetadata>>().GetMetadataAsync(1001);

        Event? transformed = await odds.ApplyTransformationAsync(raw, player.LineProfile!);

        // The profile takes 10 cents off football spreads and truncates money lines at 500.
        int?[] Prices(Event e, MarketType type, ushort period) =>
            e.Markets.Single(m => m.Type == type && m.PeriodNumber == period).Odds!.Select(o => o.Price).ToArray();
        Assert.Equal([-120, -120], Prices(transformed!, MarketType.Spread, 0));
        Assert.Equal([-125, -115], Prices(transformed!, MarketType.Spread, 1));
        Assert.Equal([500, -500], Prices(transformed!, MarketType.Moneyline, 0));
        Assert.Equal([-110, -110], Prices(transformed!, MarketType.OverUnder, 0));
        Assert.Equal([650, -900], Prices(raw, MarketType.Moneyline, 0));
    }

    [Fact]
    public async Task MovedPriceReachesTheLeagueGroupOnTheEventHub()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        var pushed = new TaskCompletionSource<Event>();
        await using IHub<Event> hub = host.Get<IHubFactory<Event>>().GetHub();
        hub.On(e => pushed.TrySetResult(e));
        await hub.StartAsync(CancellationToken.None);
        await hub.InvokeAsync("AddToLeagueGroup", 889u);

        (await host.PostAsync("standin/move-price", new { EventId = 1002, MarketId = 100201, Index = 0, Side = 1, Price = -140 }))
            .EnsureSuccessStatusCode();

        Event changed = await pushed.Task.WaitAsync(Wait);
        Assert.Equal(1002u, changed.Id);
        Assert.Contains(changed.Markets.Single(m => m.Id == 100201).Odds!, o => o.Side == OddSide.Home && o.Price == -140);
    }

    [Fact]
    public async Task SettingsUpdateChangesTheStoredPlayer()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var metadata = host.Get<IPlayerMetadataService<PlayerMetadata>>();

        var result = await metadata.UpdatePlayerSettingsAsync(new UpdateSettingsRequest { PlayerId = 1001, TimeZoneId = 7, LineStyle = 'D', LanguageId = 1 });

        Assert.True(result.Value);
        PlayerMetadata player = await metadata.GetMetadataAsync(1001);
        Assert.Equal((7, 'D', "Spanish"), (player.TimeZoneId, player.LineStyle, player.Language));
    }

    [Fact]
    public async Task SignUpAddsAPlayerWhoCanSignIn()
    {
        await using StandInHost host = await StandInHost.StartAsync();

        var result = await host.Get<IPlayerMetadataService<PlayerMetadata>>()
            .SignUp(new CreatePlayerRequest { Key = "newbie", Name = "New", Email = "new@example.com", Password = "secret" }, "captcha-token");

        Assert.Equal("newbie", result.Value);
        Assert.Empty(result.Errors);
        await host.SignInAsync("newbie", "secret");
        Assert.Equal(0d, (await host.Get<IPlayerBalanceService<PlayerBalance>>().GetBalanceAsync(1003))!.AvailableBalance);
    }

    [Fact]
    public async Task ThirdPartyLoginGivesAUrlOrThePermissionError()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player2", "pass2");
        var thirdParty = host.Get<IThridPartyService>();

        string url = await thirdParty.GetLoginLiveBettingAsync(1002);
        string refused = await thirdParty.GetLoginLiveCasinoAsync(1002);

        Assert.Contains("LiveBetting?playerId=1002", url);
        Assert.Equal("Permission error", refused);
    }

    [Fact]
    public async Task WagerOverTheBalanceIsRefused()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player2", "pass2");

        WageringRequestResult result = await host.Get<IWageringService<CreateWagerRequest[]>>().PlaceBetAsync(1002, [Straight(1002, 400)]);

        Assert.Equal(WagerState.Invalid, result.State);
        Assert.StartsWith("Insufficient balance", Assert.Single(result.Error).ToString());
        Assert.Empty(await host.Get<IPlayerHistoryService>().GetPlayerOpenBets(1002));
        Assert.Equal(250d, (await host.Get<IPlayerBalanceService<PlayerBalance>>().GetBalanceAsync(1002))!.AvailableBalance);
    }

    [Fact]
    public async Task PasswordUpdateWithAWrongCurrentPasswordIsRefused()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player1", "pass1");

        var result = await host.Get<IPlayerMetadataService<PlayerMetadata>>().UpdatePasswordPlayer(
            new UpdatePasswordRequest { PlayerId = 1001, OldPassword = "wrong", NewPassword = "next", ConfirmPassword = "next" });

        Assert.False(result.Value);
        Assert.Equal((1, "The current password is not correct."), Assert.Single(result.Errors));
        await host.SignInAsync("player1", "pass1");
    }

    [Fact]
    public async Task PlayerCallsWithoutAValidTokenAreRefused()
    {
        await using StandInHost host = await StandInHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        string[] player1 = host.Token!.Split('.');
        await host.SignInAsync("player2", "pass2");
        string[] player2 = host.Token!.Split('.');
        var balance = host.Get<IPlayerBalanceService<PlayerBalance>>();

        host.Token = null;
        Assert.Null(await balance.GetBalanceAsync(1001));
        host.Token = $"{player2[0]}.{player1[1]}.{player2[2]}";
        Assert.Null(await balance.GetBalanceAsync(1001));
        await Assert.ThrowsAsync<Exception>(() => host.Get<IPlayerMetadataService<PlayerMetadata>>().GetMetadataAsync(1001));
    }
}

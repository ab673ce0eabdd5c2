/*
 * Drives player bets through ClientsCore from pick to placement: odds pushed into the slip become
 * straight bets or parlay legs, price moves posted to the backend come back over the event hub and
 * reprice or withdraw them, and placed bets are grouped, announced and saved. Tests that follow
 * the hub connect the receiver and subscribe to the event's group before posting the move. They
 * then await a TaskCompletionSource set by a slip event, with a 30-second limit so a missing
 * update fails instead of hanging. One test swaps in a wagering client that fails live wagers, to
 * see how partial placement is reported.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CreateWagerRequest = CALDAFEN.PlayerUI.SDK.DTO.Models.CreateWagerRequest;
using WageringRequestResult = CALDAFEN.PlayerUI.SDK.DTO.Models.WageringRequestResult;
using AutoMapper;
using Microsoft.Extensions.Logging;
using System.Net.Http.Json;
using System.Text.Json;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// Betslip jobs of ClientsCore: odds picked from the stand-in's events, bets built and calculated by
/// ClientsCore's services as the composition joins them. player1's football spreads come at -120.
/// </summary>
public class BettingJobTests
{
    [Fact]
    public async Task Price_moved_on_the_event_hub_reprices_the_straight_bet_keeping_its_risk()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var slip = host.Get<IBetslipStraightService>();
        host.Get<IOddMovementService>().PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        var bet = slip.StraightBets[0];
        // The risk of 110 is what the reprice must keep: at the new -130 it gives 110 × 100 / 130
        // = 84.62 to win.
        host.Get<IBetCalculator>().CalculateToWin(bet, 110m);
        var changed = new TaskCompletionSource<StraightBet>();
        // TrySetResult, not SetResult, because later changes may fire the event again after the
        // task is completed.
        slip.BetChanged += (_, changedBet) => changed.TrySetResult(changedBet);
        var receiver = host.Get<IPushNotificationReceiver<Event>>();

        Assert.True(await receiver.ConnectAsync(CancellationToken.None));
        Assert.True(await receiver.SubscribeToGroupAsync(NotificationGroupScope.Event, 1001u));
        using var http = new HttpClient { BaseAddress = new Uri(host.Root) };
        (await http.PostAsJsonAsync("standin/move-price", new { EventId = 1001, MarketId = 100102, Index = 0, Side = 2, Price = -120 })).EnsureSuccessStatusCode();
        var repriced = await changed.Task.WaitAsync(TimeSpan.FromSeconds(30));

        // The update passes the player's line profile, which takes 10 off football spread prices.
        Assert.Equal((-130, 110m, 84.62m), (repriced.Odd.Price, repriced.RiskAmount, repriced.ToWinAmount));
    }

    [Fact]
    public async Task A_parlay_leg_withdrawn_on_the_event_hub_leaves_the_parlay_though_another_leg_comes_first_in_the_update()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player2", "pass2");
        var slip = host.Get<IBetslipStraightService>();
        var odds = host.Get<IOddMovementService>();
        // Pushed in this order, the Over pick is taken before the moneyline that the move will
        // withdraw.
        odds.PushOdd(await host.OddAsync(1002, 100203, OddSide.Over));
        odds.PushOdd(await host.OddAsync(1002, 100201, OddSide.Away));
        var changed = new TaskCompletionSource();
        odds.OddsChanged += (_, _) => changed.TrySetResult();
        var receiver = host.Get<IPushNotificationReceiver<Event>>();

        Assert.True(await receiver.ConnectAsync(CancellationToken.None));
        Assert.True(await receiver.SubscribeToGroupAsync(NotificationGroupScope.Event, 1002u));
        using var http = new HttpClient { BaseAddress = new Uri(host.Root) };
        // player2's line profile hides moneylines over 400, so the moneyline pick is withdrawn.
        (await http.PostAsJsonAsync("standin/move-price", new { EventId = 1002, MarketId = 100201, Index = 0, Side = 2, Price = 500 })).EnsureSuccessStatusCode();
        await changed.Task.WaitAsync(TimeSpan.FromSeconds(30));

        // The parlay's legs are its Odd followed by ParlayOdds; joined this way, only the Over
        // market 100203 must be left.
        Assert.Equal([100203ul], slip.MainParlay!.ParlayOdds.Prepend(slip.MainParlay.Odd!).Select(odd => odd.MarketId!.Value));
    }

    [Fact]
    public async Task A_round_robin_whose_bets_are_all_removed_offers_none_of_them_again()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var roundRobin = host.Get<IRoundRobinService>();
        var odds = host.Get<IOddMovementService>();
        // Three picks give exactly one round-robin bet; once calculated, it and the main parlay
        // are the two valid bets.
        foreach (var (eventId, marketId, side) in new[] { (1001u, 100102ul, OddSide.Away), (1002u, 100202ul, OddSide.Away), (1001u, 100103ul, OddSide.Over) })
            odds.PushOdd(await host.OddAsync(eventId, marketId, side));
        host.Get<IBetCalculator>().CalculateToWin(roundRobin.RoundRobinBets.Single(), 10m);
        host.Get<IBetCalculator>().CalculateToWin(roundRobin.MainParlay, 10m);
        var valid = host.Get<IValidBetsProvider<IRoundRobinService>>();
        Assert.Equal(2, valid.GetValidBets().Count);

        // As the wagering flow does once both bets are placed.
        valid.RemoveBets(valid.GetValidBets());

        Assert.Empty(valid.GetValidBets());
    }

    private static async Task<List<StraightBet>> StraightsAsync(ClientsCoreHost host, params (uint Event, ulong Market, OddSide Side)[] picks)
    {
        var slip = host.Get<IBetslipStraightService>();
        foreach (var (eventId, marketId, side) in picks)
            host.Get<IOddMovementService>().PushOdd(await host.OddAsync(eventId, marketId, side));
        foreach (var bet in slip.StraightBets)
            host.Get<IBetCalculator>().CalculateToWin(bet, 10m);
        // A copy, so later changes to the slip's list do not change what the caller holds.
        return [.. slip.StraightBets];
    }

    /// <summary>
    /// The program's wagering client, failing (by a throw or a null result) for live wagers.
    /// </summary>
    private sealed class LiveWagersFail(IWageringService<CreateWagerRequest[]> wagering, bool throws) : IWageringService<CreateWagerRequest[]>
    {
        /// <summary>
        /// A batch with no live request goes to the real client unchanged; a batch with any live
        /// request fails as a whole, by throwing an HttpRequestException or by returning a null
        /// result, the two cases the theory covers.
        /// </summary>
        public Task<WageringRequestResult> PlaceBetAsync(int playerId, CreateWagerRequest[] betRequest) =>
            !betRequest.Any(request => request.IsLive) ? wagering.PlaceBetAsync(playerId, betRequest)
            : throws ? throw new HttpRequestException("503 - Service Unavailable") : Task.FromResult<WageringRequestResult>(null!);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Of_a_prematch_and_a_live_straight_only_the_group_the_wagering_service_takes_counts_as_placed(bool throws)
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var bets = await StraightsAsync(host, (1001, 100102, OddSide.Away), (1003, 100302, OddSide.Away));
        Assert.Equal([false, true], bets.Select(bet => bet.IsLive));
        // Built by hand from the host's own services, so the only difference from the composed
        // BettingService is the wagering client.
        var betting = new BettingService(new LiveWagersFail(host.Get<IWageringService<CreateWagerRequest[]>>(), throws), host.Get<IMapper>(),
            host.Get<IUserService>(), host.Get<IStorageSyncCoordinator>(), host.Get<ILogger<BettingService>>(), host.Get<ICache<Guid, List<Bet>>>(),
            host.Get<IWagerTypesStore>());
        List<Guid[]> announced = [];
        betting.BetsPlaced += (_, ids) => announced.Add(ids);

        // True though the live bet failed: LiveWagersFail fails any batch holding a live request,
        // so the prematch bet can only succeed if it was sent in its own batch, and only that
        // request is kept active and announced.
        Assert.True(await betting.PlaceBetsAsync([.. bets]));
        var request = Assert.Single(await betting.GetActiveBetRequestsAsync());
        Assert.Same(bets[0], Assert.Single(request.BetsPlaced));
        Assert.Equal([request.RequestId], Assert.Single(announced));

        // Alone, the failed group places nothing and the slip is told so.
        Assert.False(await betting.PlaceBetsAsync([bets[1]]));
        // The failed call raises no BetsPlaced, so the single announcement is still the first one.
        Assert.Single(announced);
    }

    [Fact]
    public async Task Placed_bets_waiting_for_the_wagering_hub_are_saved_as_the_players_pending_bets()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var bet = Assert.Single(await StraightsAsync(host, (1001, 100102, OddSide.Away)));

        Assert.True(await host.Get<IBettingService>().PlaceBetsAsync([bet]));
        // Saving is explicit here; the storage entry is read only after SavePendingAsync has run.
        await host.Get<IStorageSyncCoordinator>().SavePendingAsync();

        // Read as object and serialized to a JsonElement so the saved shape can be checked without
        // its type: a StraightBets array holding the placed bet's Id.
        var saved = JsonSerializer.SerializeToElement(await host.Get<ISecureStorageService>().GetValueAsync<object>("pending_bets_1001"));
        Assert.Equal(bet.Id, Assert.Single(saved.GetProperty("StraightBets").EnumerateArray()).GetProperty("Id").GetGuid());
    }
}

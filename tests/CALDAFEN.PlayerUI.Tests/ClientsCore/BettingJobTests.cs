using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using System.Net.Http.Json;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// Betslip jobs of 002: odds picked from the stand-in's events, bets built and calculated by
/// 002's services as the composition joins them. player1's football spreads come at -120.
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
        host.Get<IBetCalculator>().CalculateToWin(bet, 110m);
        var changed = new TaskCompletionSource<StraightBet>();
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
}

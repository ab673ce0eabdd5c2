using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using System.Net.Http.Json;
using CWagerType = CALDAFEN.PlayerUI.SDK.DTO.Types.CWagerType;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// Betslip jobs of 002: odds picked from the stand-in's events, bets built and calculated by
/// 002's services as the composition joins them. player1's football spreads come at -120.
/// </summary>
public class BettingJobTests
{
    [Fact]
    public async Task Straight_bet_gives_to_win_from_risk_and_risk_from_to_win()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var slip = host.Get<IBetslipStraightService>();

        host.Get<IOddMovementService>().PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        var bet = Assert.Single(slip.StraightBets);
        var calculator = host.Get<IBetCalculator>();

        var toWin = calculator.CalculateToWin(bet, 110m);
        Assert.True(toWin.Success);
        Assert.Equal((110m, 91.67m), (bet.RiskAmount, bet.ToWinAmount));

        var risk = calculator.CalculateRisk(bet, 50m);
        Assert.True(risk.Success);
        Assert.Equal((60m, 50m), (bet.RiskAmount, bet.ToWinAmount));
    }

    [Fact]
    public async Task Three_picks_of_three_events_make_a_three_leg_parlay()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var slip = host.Get<IBetslipStraightService>();
        var odds = host.Get<IOddMovementService>();

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1002, 100201, OddSide.Away));
        odds.PushOdd(await host.OddAsync(2001, 200103, OddSide.Over));
        var parlay = slip.MainParlay!;

        Assert.Equal(3, parlay.ParlayLegs);
        Assert.Equal(113, parlay.WagerTypeId);
        var result = host.Get<IBetCalculator>().CalculateToWin(parlay, 10m);
        Assert.True(result.Success);
        Assert.Equal(10m, parlay.RiskAmount);
        Assert.Equal(Math.Round(10m * (220m / 120m) * (205m / 100m) * (210m / 110m) - 10m, 2), parlay.ToWinAmount);
    }

    [Fact]
    public async Task Both_sides_of_one_market_are_refused_as_a_parlay()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var slip = host.Get<IBetslipStraightService>();
        var odds = host.Get<IOddMovementService>();

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Home));

        Assert.Equal(2, slip.StraightBets.Count);
        Assert.Empty(slip.MainParlay!.ParlayOdds);
        Assert.True(slip.MainParlay.InvalidCombinationsError);
    }

    [Fact]
    public async Task Three_picks_make_a_round_robin_by_twos()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var roundRobin = host.Get<IRoundRobinService>();
        var odds = host.Get<IOddMovementService>();

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1002, 100202, OddSide.Away));
        odds.PushOdd(await host.OddAsync(2001, 200102, OddSide.Away));
        var byTwos = Assert.Single(roundRobin.RoundRobinBets);

        Assert.Equal((2, 3), (byTwos.RoundRobinCombinations, byTwos.RoundRobinCombinationsPossible));
        Assert.Equal(152, byTwos.WagerTypeId);
        var result = host.Get<IBetCalculator>().CalculateToWin(byTwos, 10m);
        Assert.True(result.Success);
        Assert.Equal(30m, byTwos.RiskAmount);
        Assert.Equal(Math.Round(10m * (220m / 120m) * (220m / 120m) - 10m, 2) + 2 * Math.Round(10m * (220m / 120m) * (210m / 110m) - 10m, 2), byTwos.ToWinAmount);
    }

    [Fact]
    public async Task Two_football_sides_make_a_six_point_teaser()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var teasers = host.Get<ITeaserService>();
        var odds = host.Get<IOddMovementService>();

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1002, 100202, OddSide.Away));
        teasers.CurrentTeaserOption = teasers.GetTeaserOptions().Single(option => option.NumTeams == 2);
        teasers.NotifyTeaserOptionChanged(teasers.CurrentTeaserOption);
        var teaser = teasers.Teaser!;

        Assert.Equal((2, 122), (teaser.TeaserLegs, teaser.WagerTypeId));
        Assert.Equal([6f, 6f], teaser.Points.Values);
        var result = host.Get<IBetCalculator>().CalculateToWin(teaser, 110m);
        Assert.True(result.Success);
        Assert.Equal((110m, 100m), (teaser.RiskAmount, teaser.ToWinAmount));
    }

    [Fact]
    public async Task If_win_chain_risks_the_first_stake_and_wins_both()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var ifBets = host.Get<IIfBetService>();
        var odds = host.Get<IOddMovementService>();
        ifBets.SetIfBetType((int)IfBetType.IfWin);

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1002, 100202, OddSide.Away));
        var calculator = host.Get<IBetCalculator>();
        var chain = ifBets.Bets.Cast<IfBet>().ToList();
        foreach (var bet in chain)
            Assert.True(calculator.CalculateToWin(bet, 110m).Success);

        Assert.Equal(2, chain.Count);
        Assert.All(chain, bet => Assert.Equal(131, bet.WagerTypeId));
        Assert.Equal(110m, calculator.GetTotalRisk(chain));
        Assert.Equal(183.33m, calculator.GetTotalToWin(chain));
    }

    [Fact]
    public async Task Reverse_win_risks_both_orders()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var reverse = host.Get<IReverseService>();
        var odds = host.Get<IOddMovementService>();

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1002, 100202, OddSide.Away));
        var calculator = host.Get<IBetCalculator>();
        foreach (var bet in reverse.ReverseBets)
            Assert.True(calculator.CalculateToWin(bet, 110m).Success);

        Assert.Equal(2, reverse.ReverseBets.Count);
        Assert.All(reverse.ReverseBets, bet => Assert.Equal((IfBetType.ReverseWin, 133), (bet.Type, bet.WagerTypeId)));
        Assert.Equal(220m, calculator.GetTotalRisk(reverse.ReverseBets));
        Assert.Equal(366.67m, calculator.GetTotalToWin(reverse.ReverseBets));
    }

    [Fact]
    public async Task Placed_straight_and_parlay_are_found_in_open_bets_and_history()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var slip = host.Get<IBetslipStraightService>();
        var myBets = host.Get<IMyBetsActiveService>();
        var odds = host.Get<IOddMovementService>();
        var calculator = host.Get<IBetCalculator>();
        var openBefore = (await myBets.LoadOpenBets(1001)).Count;
        var history = host.Get<IBettingHistoryService>();
        var historyBefore = await history.LoadPlayerHistoryAsync(1001);
        var balance = host.Get<IPlayerBalanceService>();
        var available = (await balance.GetBalanceAsync(1001))!.AvailableBalance;

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1002, 100201, OddSide.Away));
        var straight = slip.StraightBets[0];
        calculator.CalculateToWin(straight, 110m);
        calculator.CalculateToWin(slip.MainParlay!, 10m);

        Assert.True(await host.Get<IBettingService>().PlaceBetsAsync([straight, slip.MainParlay!]));

        var open = await myBets.LoadOpenBets(1001);
        Assert.Equal(openBefore + 2, open.Count);
        Assert.Equal([(CWagerType.Parlay, 112, 10f), (CWagerType.Straight, 101, 110f)],
            open.Take(2).Select(bet => (bet.WagerType, bet.IdWagerType, bet.RiskAmount)));
        var historyAfter = await history.LoadPlayerHistoryAsync(1001);
        Assert.Equal(historyBefore.TotalRecords + 2, historyAfter.TotalRecords);
        Assert.Equal(historyBefore.TotalRisk + 120m, historyAfter.TotalRisk);
        Assert.Equal(available, (await balance.GetBalanceAsync(1001))!.AvailableBalance);
        Assert.Equal(available - 120, (await balance.GetBalanceAsync(1001, bypassCache: true))!.AvailableBalance);
    }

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

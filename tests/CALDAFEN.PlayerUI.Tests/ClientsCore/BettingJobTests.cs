using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// Betslip jobs of 002: odds picked from the stand-in's events, bets built and calculated by
/// 002's services as the composition joins them.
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
        Assert.Equal((110m, 100m), (bet.RiskAmount, bet.ToWinAmount));

        var risk = calculator.CalculateRisk(bet, 50m);
        Assert.True(risk.Success);
        Assert.Equal((55m, 50m), (bet.RiskAmount, bet.ToWinAmount));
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
        Assert.Equal(Math.Round(10m * (210m / 110m) * (205m / 100m) * (210m / 110m) - 10m, 2), parlay.ToWinAmount);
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
}

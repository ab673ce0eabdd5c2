/*
 * Checks the bet calculator's amounts on player1's slip: recalculation after a price change, and
 * refusal of stakes outside the player's or the wager type's limits. SlipAsync signs in, turns
 * each pick into a straight bet by pushing its odd, and hands back the host without disposing it,
 * so each test owns the host and binds it with await using.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using Codes = CALDAFEN.PlayerUI.ClientsCore.Betting.Models.BetCalculationError.ErrorCodes;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// The rules the slip's amounts rest on: recalculation and the wager limits of the player.
/// </summary>
public class BetCalculatorTests
{
    private static async Task<(ClientsCoreHost Host, IBetslipStraightService Slip)> SlipAsync(params (uint Event, ulong Market, OddSide Side)[] picks)
    {
        var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var slip = host.Get<IBetslipStraightService>();
        foreach (var (eventId, marketId, side) in picks)
            host.Get<IOddMovementService>().PushOdd(await host.OddAsync(eventId, marketId, side));
        return (host, slip);
    }

    [Fact]
    public async Task Recalculation_after_a_price_move_keeps_the_amount_the_player_entered()
    {
        var (host, slip) = await SlipAsync((1001, 100102, OddSide.Away));
        await using var _ = host;
        var calculator = host.Get<IBetCalculator>();
        var bet = slip.StraightBets[0];

        // Worked through: a risk of 110 at -120 gives 110 × 100 / 120 = 91.67 to win; the second
        // half enters a to-win of 60 instead, so at -110 the risk becomes 60 × 110 / 100 = 66.
        calculator.CalculateToWin(bet, 110m);
        // Changing the price alone leaves the amounts as they were until CalculateBet runs again.
        bet.Odd.Price = -120;
        calculator.CalculateBet(bet);
        Assert.Equal((110m, 91.67m), (bet.RiskAmount, bet.ToWinAmount));

        calculator.CalculateRisk(bet, 60m);
        bet.Odd.Price = -110;
        calculator.CalculateBet(bet);
        Assert.Equal((66m, 60m), (bet.RiskAmount, bet.ToWinAmount));
    }

    [Theory]
    [InlineData(6600, Codes.MAX_RISK_EXCEEDED)]
    [InlineData(0, Codes.MIN_RISK_EXCEEDED)]
    public async Task Straight_stake_outside_the_players_range_is_refused(int risk, string error)
    {
        var (host, slip) = await SlipAsync((1001, 100102, OddSide.Away));
        await using var _ = host;

        var result = host.Get<IBetCalculator>().CalculateToWin(slip.StraightBets[0], risk);

        Assert.False(result.Success);
        Assert.Equal(error, Assert.Single(result.Errors).Error);
    }

    [Fact]
    public async Task Parlay_stake_above_the_wager_type_maximum_is_refused()
    {
        var (host, slip) = await SlipAsync((1001, 100102, OddSide.Away), (1002, 100202, OddSide.Away));
        await using var _ = host;

        var calculator = host.Get<IBetCalculator>();
        // With two picks the slip offers a main parlay; 1000 passes and one unit more fails, so
        // the limit is inclusive.
        Assert.True(calculator.CalculateToWin(slip.MainParlay!, 1000m).Success);
        var result = calculator.CalculateToWin(slip.MainParlay!, 1001m);

        Assert.Equal(Codes.MAX_RISK_PARLAY_TEASER, Assert.Single(result.Errors).Error);
    }
}

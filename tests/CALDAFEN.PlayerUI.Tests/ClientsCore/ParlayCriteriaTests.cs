/*
 * Checks which second picks the main parlay accepts after a first pick: a refused pick stays out
 * of ParlayOdds and sets InvalidCombinationsError. The first pick becomes the parlay's Odd, so
 * ParlayOdds holds only later picks and its count here is 1 or 0.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// Which pairs of picks the eight registered criteria let into the main parlay.
/// </summary>
public class ParlayCriteriaTests
{
    [Theory]
    [InlineData(1001u, 100102ul, OddSide.Away, 1003u, 100302ul, OddSide.Away, false)] // pregame with live
    [InlineData(1001u, 100102ul, OddSide.Away, 1001u, 100101ul, OddSide.Home, false)] // spread and moneyline of one game
    [InlineData(1003u, 100302ul, OddSide.Away, 1003u, 100303ul, OddSide.Over, false)] // one live event twice
    [InlineData(1001u, 100102ul, OddSide.Away, 1001u, 100103ul, OddSide.Over, true)]  // spread and total of one game
    [InlineData(1003u, 100302ul, OddSide.Away, 2002u, 200202ul, OddSide.Home, true)]  // two live events
    public async Task Second_pick_joins_the_parlay_only_when_every_criterion_allows_it(
        uint firstEvent, ulong firstMarket, OddSide firstSide, uint secondEvent, ulong secondMarket, OddSide secondSide, bool allowed)
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var slip = host.Get<IBetslipStraightService>();
        var odds = host.Get<IOddMovementService>();

        // Order matters: the first pushed odd opens the parlay, and the second is the one the
        // criteria judge.
        odds.PushOdd(await host.OddAsync(firstEvent, firstMarket, firstSide));
        odds.PushOdd(await host.OddAsync(secondEvent, secondMarket, secondSide));

        Assert.Equal(allowed ? 1 : 0, slip.MainParlay!.ParlayOdds.Count);
        // InvalidCombinationsError mirrors the count: it is set exactly when the second pick was
        // refused.
        Assert.Equal(!allowed, slip.MainParlay.InvalidCombinationsError);
    }

    [Fact]
    public async Task Pick_of_a_game_type_the_player_may_not_parlay_is_kept_out()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var slip = host.Get<IBetslipStraightService>();
        var odds = host.Get<IOddMovementService>();

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        // Event 1004's only market is taken from the event service and its first odd pushed,
        // without choosing a side.
        odds.PushOdd((await host.Get<IEventService>().GetEventAsync(1004)).GetMarkets().Single().Odds![0]);

        // Both picks still become straight bets; only the parlay refuses the second.
        Assert.Equal(2, slip.StraightBets.Count);
        Assert.Empty(slip.MainParlay!.ParlayOdds);
        Assert.True(slip.MainParlay.InvalidCombinationsError);
    }
}

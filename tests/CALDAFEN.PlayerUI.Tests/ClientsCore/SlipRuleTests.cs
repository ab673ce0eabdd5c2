/*
 * Checks which picks the round-robin, teaser and if-bet services take from what player1 pushes
 * through the odd movement service; each service keeps its own list of the odds it accepts.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// Which picks the round-robin, teaser and if-bet slips take.
/// </summary>
public class SlipRuleTests
{
    [Fact]
    public async Task Round_robin_takes_no_more_picks_than_the_largest_parlay()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var roundRobin = host.Get<IRoundRobinService>();
        var odds = host.Get<IOddMovementService>();
        foreach (var (eventId, marketId, side) in new[] { (1001u, 100102ul, OddSide.Away), (1002u, 100202ul, OddSide.Away), (2001u, 200102ul, OddSide.Away), (3001u, 300103ul, OddSide.Over) })
            odds.PushOdd(await host.OddAsync(eventId, marketId, side));

        // The fifth odd is fetched but never pushed; CanBeAdded only asks whether it would fit.
        var fifth = await host.OddAsync(3003, 300303, OddSide.Over);

        // Four picks already reach the largest parlay player1 has, giving round-robin bets of 2
        // and 3 combinations, so a fifth is refused.
        Assert.Equal([2, 3], roundRobin.RoundRobinBets.Select(bet => bet.RoundRobinCombinations));
        Assert.Equal(["MAX_PICKS_PARLAY"], roundRobin.CanBeAdded(fifth).Errors);
    }

    [Fact]
    public async Task Teaser_offers_pregame_lines_of_allowed_sports_only()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var teasers = host.Get<ITeaserService>();
        var odds = host.Get<IOddMovementService>();

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1003, 100302, OddSide.Away));
        odds.PushOdd(await host.OddAsync(3001, 300103, OddSide.Over));
        odds.PushOdd(await host.OddAsync(1002, 100201, OddSide.Away));

        // Of four picks only the 1001 spread is offered; the 1003 pick is live, as the IsLive
        // check in BettingJobTests shows.
        Assert.Equal([100102ul], teasers.TeaserOdds.Select(odd => odd.MarketId!.Value));
    }

    [Fact]
    public async Task If_bet_leaves_out_live_picks()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var ifBets = host.Get<IIfBetService>();
        var odds = host.Get<IOddMovementService>();

        odds.PushOdd(await host.OddAsync(1001, 100102, OddSide.Away));
        odds.PushOdd(await host.OddAsync(1003, 100302, OddSide.Away));

        // The live 1003 pick is dropped, leaving only the pregame 1001 spread.
        Assert.Equal([100102ul], ifBets.IfBetOdds.Select(odd => odd.MarketId!.Value));
    }
}

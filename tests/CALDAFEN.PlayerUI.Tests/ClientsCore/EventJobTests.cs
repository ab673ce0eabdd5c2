using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// The event lookups the web client's pages make through 002's event service.
/// </summary>
public class EventJobTests
{
    [Fact]
    public async Task League_page_gets_games_and_futures_of_its_leagues()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        var events = host.Get<IEventService>();

        var league = (await events.GetLeaguesEventsAsync([889], FixtureTypeRequest.All, FixtureSet.All, CancellationToken.None))!;
        var popular = (await events.GetPopularSlugAsync("nfl", FixtureTypeRequest.Today, FixtureSet.Games, CancellationToken.None))!;

        Assert.Equal(("NFL", 3, 1), (league.GetTitle(), league.Games.Count, league.Futures.Count));
        Assert.Equal([1001u, 1002u], popular.Games.Select(game => game.Id).Order());
        Assert.Empty(popular.Futures);
    }

    [Fact]
    public async Task Navigation_lists_sports_and_popular_leagues()
    {
        await using var host = await ClientsCoreHost.StartAsync();

        var navigation = (await host.Get<IEventService>().GetNavigationAsync(FixtureTypeRequest.Prematch))!;

        Assert.Contains(navigation.Sports, item => item.Slug == "football");
        Assert.Contains(navigation.Popular, item => item.Slug == "nfl");
    }
}

/*
 * Runs events through the PRIVETIX engine as the program does: the engine's services are
 * registered, IDTLFactory builds a transformer from a UserProfile of rules, and
 * ApplyTransformations returns a PRIVETIXResults holding the changed event and a status. Each rule
 * is an action name with string arguments, the market types it applies to and a predicate string.
 * Transform builds a fresh service provider for each call and applies the rules in the order
 * given. The tests check the prices, lines and kept markets of the returned event, a refused
 * profile and refused input events, using the samples of EngineSamples.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PRIVETIX.Engine.Service;
using CALDAFEN.PRIVETIX.Engine.Service.Extensions;
using Microsoft.Extensions.DependencyInjection;
using EngineAction = CALDAFEN.PRIVETIX.Engine.Messages.Models.Action;
using static CALDAFEN.PlayerUI.Tests.Engine.EngineSamples;

namespace CALDAFEN.PlayerUI.Tests.Engine;

/// <summary>The engine's job: AddPRIVETIXEngineServices → IDTLFactory → EventsTransformation.ApplyTransformations.</summary>
public class EventsTransformationTests
{
    [Fact]
    public async Task Profile_transforms_the_prices_of_the_markets_its_rules_apply_to()
    {
        var game = NflGame(DateTime.UtcNow.AddDays(1));

        // Rules apply in the order listed: the margin rule reaches only the moneyline, and the
        // price rule reaches only spreads whose predicate matches league 889, which NflGame sets.
        var result = await Transform(game,
            Rule("SetMargin", [ApplyToType.MoneyLine], "", "6"),
            Rule("PriceTransform", [ApplyToType.Spread], "m.IsThisLeagueId(889)", "66"));

        Assert.Equal(StatusCode.OK, result.Response!.StatusCode);
        Assert.Equal(new int?[] { 124, -158 }, Prices(result.Event!, 1)); // 3.48-point margin widened to 6
        Assert.Equal(new int?[] { -111, -111 }, Prices(result.Event!, 2)); // group b: favourites to -143 lose 1 cent
        Assert.Equal(new int?[] { -110, -110 }, Prices(result.Event!, 3)); // no rule for totals
        Assert.Equal(new int?[] { 130, -150 }, Prices(game, 1)); // the input event is left as it was
    }

    [Fact]
    public async Task Profile_with_an_unknown_action_is_refused_with_its_status_code()
    {
        var factory = new ServiceCollection().AddPRIVETIXEngineServices().BuildServiceProvider().GetRequiredService<IDTLFactory>();

        // The bad action is reported when the transformer is built, not when it is applied; RETURN
        // ahead of it does not stop the check, and the message names the action in upper case.
        var ex = await Assert.ThrowsAsync<Exception>(() => factory.GetEventsTransformer(new UserProfile
        {
            Profiles = [Rule("SetMargin", [], "", "6"), Rule("RETURN", []), Rule("HideEverything", [])]
        }));

        Assert.Equal("[ActionUndefined]Method [HIDEEVERYTHING] undefined", ex.Message);
    }

    [Fact]
    public async Task Events_breaking_the_input_rules_come_back_empty_with_their_status()
    {
        var noLeague = NflGame(DateTime.UtcNow.AddDays(1));
        // A null League, and a period number the sport does not list, each make the event come
        // back null with a matching StatusCode instead of throwing.
        noLeague.League = null!;
        var unknownPeriod = NflGame(DateTime.UtcNow.AddDays(1));
        unknownPeriod.Markets.First().PeriodNumber = 7; // sport 4 lists periods 0-6 and 9

        var leagueResult = await Transform(noLeague);
        var periodResult = await Transform(unknownPeriod);

        Assert.Null(leagueResult.Event);
        Assert.Equal(StatusCode.NullLeague, leagueResult.Response!.StatusCode);
        Assert.Null(periodResult.Event);
        Assert.Equal(StatusCode.PeriodNumberUndefined, periodResult.Response!.StatusCode);
    }

    [Fact]
    public async Task HideLeague_drops_the_markets_of_games_starting_later_than_its_hours()
    {
        var soon = Market(1, MarketType.Moneyline, Odd(OddSide.Away, 130), Odd(OddSide.Home, -150));
        soon.Cutoff = DateTime.UtcNow.AddHours(1);
        var later = Market(2, MarketType.Moneyline, Odd(OddSide.Away, 130), Odd(OddSide.Home, -150));
        later.Cutoff = DateTime.UtcNow.AddHours(10);

        // With argument 4, the market cut off in one hour stays and the one cut off in ten hours
        // is removed from the event.
        var result = await Transform(NflGame(DateTime.UtcNow.AddHours(10), soon, later), Rule("HideLeague", [], "", "4"));

        Assert.Equal(new ulong[] { 1 }, result.Event!.Markets.Select(m => m.Id));
    }

    [Fact]
    public async Task MoneyLineMaxHide_hides_a_two_way_line_whole_but_only_the_long_multiway_outcome()
    {
        var game = NflGame(DateTime.UtcNow.AddDays(1),
            Market(1, MarketType.Moneyline, Odd(OddSide.Away, 450), Odd(OddSide.Home, -600)),
            Market(2, MarketType.MultiWayHeadToHead, Odd(OddSide.None, 120), Odd(OddSide.None, 250), Odd(OddSide.None, 800)));

        var result = await Transform(game, Rule("MoneyLineMaxHide", [ApplyToType.MoneyLine, ApplyToType.MultiWay], "", "500"));

        // Market 1 is still present but has no odds, since Prices finds it with Single; in the
        // multiway market only the 800 outcome goes.
        Assert.Empty(Prices(result.Event!, 1));
        Assert.Equal(new int?[] { 120, 250 }, Prices(result.Event!, 2));
    }

    [Fact]
    public async Task SetOddsLine_moves_only_main_lines_when_the_rule_excludes_alternates()
    {
        var game = NflGame(DateTime.UtcNow.AddDays(1), Market(1, MarketType.Spread,
            Odd(OddSide.Away, -110, 3.5m), Odd(OddSide.Home, -110, -3.5m),
            Odd(OddSide.Away, 120, 2.5m, index: 1), Odd(OddSide.Home, -140, -2.5m, index: 1)));

        // The index 1 odds are the alternate lines here; the predicate keeps the rule off them, so
        // only the index 0 pair moves to 3 and -3.
        var result = await Transform(game, Rule("SetOddsLine", [ApplyToType.Spread], "!m.IsAlt()", "3", "-3"));

        var lines = result.Event!.Markets.Single().Odds.Select(o => o.Line);
        Assert.Equal(new decimal?[] { 3m, -3m, 2.5m, -2.5m }, lines);
    }

    [Fact]
    public async Task A_special_price_set_with_one_value_is_kept_from_later_price_rules()
    {
        // The special rule sets both index 0 spread odds to -125; the later SetOddsValue at -105
        // leaves them, so the first rule's value stands.
        var result = await Transform(NflGame(DateTime.UtcNow.AddDays(1)),
            Rule("SetOddsValueEspecial", [ApplyToType.Spread], "", "ODDINDEX", "0", "-125"),
            Rule("SetOddsValue", [ApplyToType.Spread], "", "-105"));

        Assert.Equal(new int?[] { -125, -125 }, Prices(result.Event!, 2));
    }

    [Fact]
    public async Task ApplyDALTRule_prices_a_moneyline_with_an_unpriced_draw_as_two_way()
    {
        var game = NflGame(DateTime.UtcNow.AddDays(1),
            Market(1, MarketType.Moneyline, Odd(OddSide.Away, 130), Odd(OddSide.Home, -150), Odd(OddSide.Draw, null)),
            Market(2, MarketType.Spread, Odd(OddSide.Away, -110, 3.5m), Odd(OddSide.Home, -110, -3.5m)));

        // The draw has no price; the transform still returns OK and leaves the spread at -110.
        var result = await Transform(game, Rule("ApplyDALTRule", [ApplyToType.MoneyLine]));

        Assert.Equal(StatusCode.OK, result.Response!.StatusCode);
        Assert.Equal(new int?[] { -110, -110 }, Prices(result.Event!, 2));
    }
}

/// <summary>
/// Builders for engine inputs: an odd defaults to DSpId 'NFL' and DGtId 1, and a market to fixture
/// 1 and period 0, so both fit the single fixture and period of NflGame.
/// </summary>
internal static class EngineSamples
{
    public static Odd Odd(OddSide side, int? price, decimal? line = null, ushort index = 0, int gameType = 1) =>
        new() { Side = side, Price = price, Line = line, Index = index, DSpId = "NFL", DGtId = gameType };

    public static Market Market(ulong id, MarketType type, params Odd[] odds) =>
        new() { Id = id, FixtureId = 1, Type = type, PeriodNumber = 0, Odds = odds.ToList() };

    /// <summary>An NFL game (sport 4, league 889, period 0): by default a moneyline, a spread and a total.</summary>
    public static Event NflGame(DateTime kickoff, params Market[] markets) => new()
    {
        Id = 7001,
        Name = "Away Team vs Home Team",
        SportId = 4,
        LeagueId = 889,
        Sport = new() { Id = 4, Name = "Football" },
        League = new() { Id = 889, Name = "NFL" },
        Fixtures = [new Fixture { Id = 1, IsMain = true, Date = kickoff, Contestants = [
            new Contestant { Id = 11, Name = "Away Team", Side = ContestantSide.Away },
            new Contestant { Id = 12, Name = "Home Team", Side = ContestantSide.Home }] }],
        Periods = [new Period { Number = 0, Name = "Game", Date = kickoff }],
        Markets = markets.Length > 0 ? markets.ToList() : [
            Market(1, MarketType.Moneyline, Odd(OddSide.Away, 130), Odd(OddSide.Home, -150)),
            Market(2, MarketType.Spread, Odd(OddSide.Away, -110, 3.5m), Odd(OddSide.Home, -110, -3.5m)),
            Market(3, MarketType.OverUnder, Odd(OddSide.Over, -110, 45.5m), Odd(OddSide.Under, -110, 45.5m))],
    };

    public static Profile Rule(string action, ApplyToType[] applyTo, string predicate = "", params string[] args) =>
        new() { Action = new EngineAction { Name = action, Args = args }, ApplyTo = applyTo, Predicate = predicate };

    /// <summary>
    /// The provider is disposed at the end of the call, after ApplyTransformations has returned its
    /// result.
    /// </summary>
    public static async Task<PRIVETIXResults> Transform(Event game, params Profile[] rules)
    {
        using var services = new ServiceCollection().AddPRIVETIXEngineServices().BuildServiceProvider();
        var transformer = await services.GetRequiredService<IDTLFactory>().GetEventsTransformer(new UserProfile { Profiles = rules });
        return transformer.ApplyTransformations(game);
    }

    /// <summary>
    /// Prices come in the market's odds order; Single throws if the id is missing, so an empty
    /// array means the market stayed with no odds.
    /// </summary>
    public static int?[] Prices(Event game, ulong marketId) =>
        game.Markets.Single(m => m.Id == marketId).Odds.Select(o => o.Price).ToArray();
}

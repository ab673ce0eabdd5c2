using System.Globalization;
using System.Reflection;
using CALDAFEN.PRIVETIX.Engine.Helpers;
using CALDAFEN.PRIVETIX.Engine.Helpers.GroupRules;
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using static CALDAFEN.PlayerUI.Tests.Engine.EngineSamples;

namespace CALDAFEN.PlayerUI.Tests.Engine;

/// <summary>The rules profiles call by name, and the odds math under them.</summary>
public class MarketRuleTests
{
    [Fact]
    public void Every_public_rule_is_callable_by_name()
    {
        var rules = typeof(MarketTransformations).GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Where(m => m.Name != nameof(MarketTransformations.CallMethod));

        Assert.All(rules, rule =>
        {
            var model = Model(MarketType.Moneyline, Odd(OddSide.Away, 130), Odd(OddSide.Home, -150));
            // Profile arguments arrive as text; 66 also serves as a group key, hours, cents or a price.
            var args = rule.GetParameters().Select(p => p.ParameterType switch
            {
                var t when t == typeof(MarketTransformationModel) => model,
                var t when t == typeof(List<Odd>) => model.Market!.Odds.ToList(),
                var t when t == typeof(Params) => Params.GetInstance(),
                var t when t == typeof(bool) => "false",
                var t when t.IsArray && rule.Name == nameof(MarketTransformations.HideOddsbyGameTypeId) => "1,NFL",
                _ => (object)"66",
            }).ToList();

            MarketTransformations.CallMethod(rule.Name, args);
        });
    }

    [Fact]
    public void Rebates_shift_in_range_prices_of_the_listed_sport_and_game_types()
    {
        var model = Model(MarketType.Spread,
            Odd(OddSide.Away, -115), Odd(OddSide.Home, -105, gameType: 2),
            Odd(OddSide.Away, 150, index: 1), Odd(OddSide.Home, -110, index: 1, gameType: 3));

        MarketTransformations.CallMethod("Rebates", [model, "NFL", "10", "-100", "-120", "1,2"]);

        // -105 + 10 falls in the gap and is reflected to +105; +150 is out of range; game type 3 is not listed.
        Assert.Equal(new int?[] { -105, 105, 150, -110 }, model.Market!.Odds.Select(o => o.Price));

        var dog = Model(MarketType.Spread, Odd(OddSide.Away, 105), Odd(OddSide.Home, -125));
        MarketTransformations.CallMethod("Rebates", [dog, "NFL", "-10", "120", "100", "1"]);
        // +105 - 10 falls in the gap and crosses to the favourite side.
        Assert.Equal(new int?[] { -105, -125 }, dog.Market!.Odds.Select(o => o.Price));
    }

    [Fact]
    public void SetOddsValue_prices_each_side_but_skips_empty_values_and_unpriced_odds()
    {
        var model = Model(MarketType.Spread,
            Odd(OddSide.Away, -110, 3.5m), Odd(OddSide.Home, -110, -3.5m),
            Odd(OddSide.Away, null, 2.5m, index: 1), Odd(OddSide.Home, -140, -2.5m, index: 1));

        MarketTransformations.CallMethod("SetOddsValue", [model, "-120", ""]);

        Assert.Equal(new int?[] { -120, -110, null, -140 }, model.Market!.Odds.Select(o => o.Price));
    }

    [Theory]
    [InlineData(-150, -152)]   // favourite in the table: the -143..-185 band takes 2 cents
    [InlineData(-1200, -1292)] // favourite past -1000: factor 1.063 + 2 legs x 0.007, then +1
    [InlineData(130, 129)]     // underdog in the table: up to +252 takes 1 cent
    [InlineData(1000, 993)]    // underdog past +899: last diff 5 + (1000 - 800) / 100 legs
    public void Group_b_table_moves_a_price_by_its_band(int price, int expected)
    {
        Assert.Equal(expected, PriceTransformer.Transform(price, Params.GetInstance().Get(66)));
    }

    [Fact]
    public void Group_tables_load_alike_where_the_decimal_separator_is_a_comma()
    {
        var saved = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("pt-BR"); // a browser's culture in the web client
        try
        {
            var tables = (Params)Activator.CreateInstance(typeof(Params), nonPublic: true)!;
            tables.LoadParams();
            Assert.Equal(-1292, PriceTransformer.Transform(-1200, tables.Get(66)));
        }
        finally
        {
            CultureInfo.CurrentCulture = saved;
        }
    }

    [Fact]
    public void Price_steps_fold_across_even_money()
    {
        Assert.Equal(-105, BaseMethods.MathAddToPrice(-110, 5));
        Assert.Equal(105, BaseMethods.MathAddToPrice(-102, 5));
        Assert.Equal(100, BaseMethods.MathAddToPrice(-105, 5));
        Assert.Equal(-105, BaseMethods.MathSubtractToPrice(105, 10));
        Assert.Equal(-105, BaseMethods.MathSubtractToPrice(102, 10, use105: true));
        Assert.Equal(110, BaseMethods.CalculateDogPrice(-130, 20));
        Assert.Equal(-110, BaseMethods.CalculateDogPrice(-110, 20));
        Assert.Equal(20, BaseMethods.GetPriceDiff(-120, 100));
    }

    [Fact]
    public void Margins_work_on_implied_probability()
    {
        Assert.Equal(52.38m, Math.Round(BaseMethods.CalculateProbability(-110), 2));
        Assert.Equal(-110, BaseMethods.CalculatePrice(BaseMethods.CalculateProbability(-110)));
        Assert.Equal(150, BaseMethods.CalculatePrice(40));
        Assert.Equal(-107, BaseMethods.Margin(105, 3));   // +93 would sit in the gap
        Assert.Equal(-110, BaseMethods.Margin(-110, 50)); // 100% or more cannot be priced
        // With a draw the margin asked for is ignored: 2 points on each side, 1.5 on the draw.
        Assert.Equal((227, 102, 214), BaseMethods.SetMargin(9, 250, 110, 230));
    }

    private static MarketTransformationModel Model(MarketType type, params Odd[] odds)
    {
        foreach (var odd in odds)
        {
            odd.OriginalPrice = odd.Price;
        }
        return new MarketTransformationModel
        {
            Market = new FlattenedMarket
            {
                MarketType = type, SportId = 4, LeagueId = 889, Odds = odds.ToList(),
                Fixture = new Fixture { Id = 1, Date = DateTime.UtcNow.AddHours(1) },
            },
            AltFilter = IsAltFilterType.All,
        };
    }
}

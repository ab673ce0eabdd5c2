/*
 * Fails a pair of odds from the same fixture whose market types are paired in the map, adding
 * NotSpreadAndMoneyLineParlay, while other pairs pass.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;

public class NotSpreadAndMoneyLineParlayCriteria : IParlayCriteria
{
    /// <summary>
    /// Spread pairs with Moneyline and every other type pairs with itself, so two OverUnder odds
    /// from one fixture also fail.
    /// </summary>
    private readonly Dictionary<MarketType, MarketType> _oppositeMarkets = new()
    {
        { MarketType.Spread, MarketType.Moneyline },
        { MarketType.Moneyline, MarketType.Spread },
        { MarketType.OverUnder, MarketType.OverUnder },
        { MarketType.MultiWayHeadToHead, MarketType.MultiWayHeadToHead },
        { MarketType.HomeTeamTotal, MarketType.HomeTeamTotal },
        { MarketType.AwayTeamTotal, MarketType.AwayTeamTotal },
        { MarketType.Undefined, MarketType.Undefined }
    };

    public ValueResult<bool, string> CanParlay(Odd odd1, Odd odd2)
    {
        var sameFixture = odd1.Market?.FixtureId == odd2.Market?.FixtureId;
        // A missing first market is looked up as Undefined, while a missing second market gives
        // null and never matches.
        var oppositeMarkets = _oppositeMarkets[odd1.Market?.Type ?? MarketType.Undefined] == odd2.Market?.Type;

        var valid = sameFixture && oppositeMarkets;

        var result = new ValueResult<bool, string> { Value = !valid };

        if (!result)
        {
            result.Errors.Add("NotSpreadAndMoneyLineParlay");
        }

        return result;
    }
}

/*
 * Fails a pair of odds that take opposite sides of the same market in the same fixture, adding
 * NotSideToSideParlay, while any other pair passes.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;

public class NotSideToSideParlayCriteria : IParlayCriteria
{
    /// <summary>
    /// Draw and None map to themselves, so two Draw picks in one market count as opposite sides.
    /// </summary>
    private readonly Dictionary<OddSide, OddSide> _oppositeSides = new()
    {
        { OddSide.Home, OddSide.Away },
        { OddSide.Away, OddSide.Home },
        { OddSide.Over, OddSide.Under },
        { OddSide.Under, OddSide.Over },
        { OddSide.Draw, OddSide.Draw },
        { OddSide.None, OddSide.None }
    };

    public ValueResult<bool, string> CanParlay(Odd odd1, Odd odd2)
    {
        var sameMarket = odd1.MarketId == odd2.MarketId;
        // Two odds without markets both yield null fixture ids and count as the same fixture.
        var sameFixture = odd1.Market?.FixtureId == odd2.Market?.FixtureId;
        var oppositeSides = _oppositeSides[odd1.Side] == odd2.Side;

        var valid = sameMarket && sameFixture && oppositeSides;

        var result = new ValueResult<bool, string>
        {
            Value = !valid
        };

        if (!result)
        {
            result.Errors.Add("NotSideToSideParlay");
        }

        return result;
    }
}

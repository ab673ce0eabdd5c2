/*
 * Turns client bet models into SDK wager-creation requests, and SDK open-bet data into client
 * models, through AutoMapper. Map handles a single bet: it picks the wager type, turns the bet's
 * main odd and any parlay or teaser legs into picks, and links a fill bet to the wager it fills.
 * IfBetMap turns a list of if-bets into one request with one pick per bet. GetPick is the shared
 * step that flattens an odd and its market, fixture and event links into one pick.
 */
using AutoMapper;
using System.Collections.Generic;
using System.Linq;
using own = CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using xp = CALDAFEN.PlayerUI.SDK.DTO.Models;
using xt = CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.Wagering.BetCalculation.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class WagerProfile : Profile
{
    public WagerProfile()
    {
        // ConstructUsing hands the whole build to Map, so each mapping produces a request with a
        // new transaction Guid.
        CreateMap<own.Bet, xp.CreateWagerRequest>()
            .ConstructUsing(Map);
        CreateMap<IEnumerable<own.IfBet>, xp.CreateWagerRequest>()
            .ConstructUsing(IfBetMap);

        CreateMap<xp.OpenBet, own.OpenBet>();
        CreateMap<xp.OpenBetDetail, own.OpenBetItem>();
    }

    private static xp.CreateWagerRequest Map(own.Bet bet, ResolutionContext context)
    {
        var wagerRequest = new xp.CreateWagerRequest
        {
            IdTransaction = Guid.NewGuid(),
            WagerType = GetWagerType(bet),
            Picks = new List<xp.WagerPick>(),
            OpenSpots = (byte)bet.OpenSpots,
            IdWagerType = bet.WagerTypeId,
            RiskWin = (byte)bet.RiskOrWinType,
        };

        var picks = new List<xp.WagerPick>();

        if (bet.Odd != null)
        {
            // For the main odd, teaser points come from the teaser's per-odd table. Bought points
            // come from the teaser's shared purchase, from the odd's parlay purchase for round
            // robins and parlays, or from the odd's straight purchase otherwise. Any missing value
            // falls back to 0.
            var pick = GetPick(bet.Odd, bet.WagerAmount,
                bet is own.TeaserBet teaserBet ? teaserBet.Points.GetValueOrDefault(bet.Odd) : 0,
                bet is own.RoundRobinBet roundRobinBet ? roundRobinBet.RoundRobinCombinations : 0,
                bet is own.TeaserBet ? ((own.TeaserBet)bet).BuyPoints?.Points ?? 0
                    : bet is own.RoundRobinBet or own.ParlayBet ? bet.Odd.BuyPointsParlay?.Points ?? 0 : bet.Odd.BuyPoints?.Points ?? 0,
                (byte)bet.RiskOrWinType,
                bet.FreePlay
            );

            picks.Add(pick);
        }

        // Parlay legs carry no teaser points and always use RiskOrWinType.Risk, whatever the bet's
        // own setting.
        if (bet is own.ParlayBet parlayBet)
        {
            foreach (var odd in parlayBet.ParlayOdds)
            {
                // Each leg gets the round-robin combination count only when the bet is a round
                // robin; otherwise it gets 0.
                picks.Add(GetPick(odd, bet.WagerAmount, 0,
                    bet is own.RoundRobinBet roundRobinBet ? roundRobinBet.RoundRobinCombinations : 0,
                    odd.BuyPointsParlay?.Points ?? 0,
                    (byte)RiskOrWinType.Risk,
                    bet.FreePlay
                ));
            }
        }

        if (bet is own.TeaserBet teaser)
        {
            // Unlike parlay legs, teaser legs keep the teaser's own risk-or-win setting and all
            // share its single bought-points value. A leg absent from Points gets 0 teaser points.
            foreach (var odd in teaser.TeaserOdds)
            {
                picks.Add(GetPick(odd, bet.WagerAmount,
                    teaser.Points.GetValueOrDefault(odd),
                    0,
                    teaser.BuyPoints?.Points ?? 0,
                    (byte)teaser.RiskOrWinType,
                    bet.FreePlay
                ));
            }
        }

        // FillIdWager is set only for a fill bet that names a bet to fill; otherwise it keeps its
        // default.
        if (bet is own.FillOpenBet fillOpenBet && fillOpenBet.BetToFill != null)
            wagerRequest.FillIdWager = fillOpenBet.BetToFill.IdWager;

        // The request keeps the order in which picks were collected: main odd first, then parlay
        // legs, then teaser legs.
        wagerRequest.Picks.AddRange(picks);
        return wagerRequest;
    }

    /// <summary>
    /// Wager type and AcceptChanges come only from the first if-bet, so an empty sequence makes
    /// First throw.
    /// </summary>
    private static xp.CreateWagerRequest IfBetMap(IEnumerable<own.IfBet> ifBets, ResolutionContext context)
    {
        var wagerRequest = new xp.CreateWagerRequest
        {
            IdTransaction = Guid.NewGuid(),
            WagerType = GetWagerType(ifBets.First()),
            Picks = new List<xp.WagerPick>(),
            OpenSpots = 0,
            AcceptChanges = ifBets.First().AcceptChanges
        };

        foreach (var ifBet in ifBets)
        {
            // Each if-bet becomes a pick with no teaser points, no round-robin count, straight
            // bought points and no free play.
            wagerRequest.Picks.Add(GetPick(ifBet.Odd, ifBet.WagerAmount, 0, 0, ifBet.Odd?.BuyPoints?.Points ?? 0, (byte)ifBet.RiskOrWinType, false));
        }
        return wagerRequest;
    }

    /// <summary>
    /// The first matching case wins, so a round robin is checked before a parlay. An if-bet's own
    /// Type is cast by number to the SDK type. A fill bet with no bet to fill, a fill target with
    /// no wager type, and any unmatched bet all become OpenBetStraight.
    /// </summary>
    private static xt.CWagerType GetWagerType(own.Bet bet)
        => bet switch
        {
            own.RoundRobinBet => xt.CWagerType.RoundRobin,
            own.ParlayBet => xt.CWagerType.Parlay,
            own.TeaserBet => xt.CWagerType.Teaser,
            own.IfBet ifBet => (xt.CWagerType)ifBet.Type,
            own.StraightBet => xt.CWagerType.Straight,
            own.FillOpenBet fillOpenBet => fillOpenBet.BetToFill?.WagerType ?? xt.CWagerType.OpenBetStraight,
            _ => xt.CWagerType.OpenBetStraight,
        };

    /// <summary>
    /// The event id prefers the odd's related-event id over the event reached through market and
    /// fixture. Any missing market link falls back to 0 or MarketType.Undefined.
    /// </summary>
    private static xp.WagerPick GetPick(Events.Models.Odd odd, decimal wagerAmount, float teaserPoints = 0, int roundRobinCombinations = 0,
                            float pointsPurchased = 0, byte riskOrWinType = (byte)RiskOrWinType.Risk, bool freePlay = false)
    {
        return new xp.WagerPick
        {
            EventId = odd.FromRelatedEventId ?? (int)(odd.Market?.Fixture?.Event?.Id ?? 0),
            FixtureId = (int)(odd.Market?.FixtureId ?? 0),
            Line = odd.Line,
            TeaserPoints = teaserPoints,
            Price = odd.Price ?? 0,
            Side = (xt.OddSide)odd.Side,
            ContestantId = odd.ContestantId,
            Index = odd.Index,
            MarketType = (xt.MarketType)(odd.Market?.Type ?? Events.Enums.MarketType.Undefined),
            PeriodNumber = (int)(odd.Market?.PeriodNumber ?? 0),
            PitcherAction = odd.Market?.Type is Events.Enums.MarketType.PitcherMoneyLine or Events.Enums.MarketType.PitcherRunLine or Events.Enums.MarketType.PitcherOutsTotal
                ? xt.PitcherActionType.Action : odd.PitcherActionType,
            Amount = wagerAmount,
            RoundRobinCombinations = roundRobinCombinations,
            PointsPurchased = pointsPurchased,
            UseFreePlay = freePlay,
            RiskOrWinType = riskOrWinType
        };
    }
}

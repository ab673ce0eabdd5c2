// Stand-in for the backend's wagering (see README): POST wager?playerId= checks each wager against
// the picked odds (with the points bought on them), the wager types, limits and balance of the
// player the token names, stores it in open bets and history (or fills the open spots of an open
// bet), lowers the balance, answers with its state (PascalCase) and pushes WagerStateNotify[] on
// hubs/wagers and BalanceChangeMessage on hubs/balance to the player's group.
using System.Globalization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace BackendStandIn;

public static class WagerRoutes
{
    /// <summary>RiskOrWinType 1: the amount is the risk; 2: the amount is the win.</summary>
    private const byte WinEntered = 2;

    private static readonly Dictionary<CWagerType, string> Labels = new()
    {
        [CWagerType.W_STRAIGHT] = "Straight",
        [CWagerType.W_PARLAY] = "Parlay",
        [CWagerType.W_TEASER] = "Teaser",
        [CWagerType.W_ROUNDROBIN] = "Round Robin",
        [CWagerType.W_IFWIN] = "If Win",
        [CWagerType.W_IFACTION] = "If Action",
        [CWagerType.W_IFLOSE] = "If Lose",
        [CWagerType.W_IFLOSEACTION] = "If Lose Action",
        [CWagerType.W_REVERSEWIN] = "Reverse Win",
        [CWagerType.W_REVERSEACTION] = "Reverse Action"
    };

    private record Leg(WagerPick Pick, Event Event, Market Market, Odd Odd);

    public static void Map(RouteGroupBuilder player)
    {
        player.MapPost("wager", async (HttpContext c, Store s, [FromBody] CreateWagerRequest[] requests,
            IHubContext<WagersHub> wagers, IHubContext<BalanceHub> balance) =>
        {
            WagerStateNotify[] notes;
            int playerId;
            lock (s.Lock)
            {
                PlayerData? p = c.Player(s);
                if (p is null)
                {
                    return Results.Unauthorized();
                }
                playerId = p.Metadata.PlayerId;
                notes = requests.Select(r => Place(s, p, r)).ToArray();
            }
            string group = GroupHub.PlayerGroup(playerId);
            await wagers.Clients.Group(group).SendAsync("Notify", notes);
            if (notes.Any(n => n.WagerState == WagerState.Completed))
            {
                await balance.Clients.Group(group).SendAsync("Notify", new BalanceChangeMessage { PlayerId = playerId });
            }
            object[] errors = notes.Where(n => n.ErrorMessage is not null).Select(n => (object)n.ErrorMessage!).ToArray();
            return StandIn.Send(new WageringRequestResult { State = errors.Length == 0 ? WagerState.Completed : WagerState.Invalid, Error = errors });
        });
    }

    private static WagerStateNotify Place(Store s, PlayerData p, CreateWagerRequest r)
    {
        var note = new WagerStateNotify { IdPlayer = p.Metadata.PlayerId, IdTransaction = r.IdTransaction.ToString("D"), Origin = "BackendStandIn" };
        List<Leg> legs = [];
        foreach (WagerPick pick in r.Picks)
        {
            Event? e = s.FindEvent((uint)pick.EventId);
            Market? m = e?.Markets.FirstOrDefault(x => x.FixtureId == (ulong)pick.FixtureId && x.Type == pick.MarketType && (x.PeriodNumber ?? 0) == pick.PeriodNumber);
            Odd? o = m?.Odds?.FirstOrDefault(x => x.Index == pick.Index && x.Side == pick.Side && (pick.ContestantId is null || x.ContestantId == pick.ContestantId));
            if (o is null || m!.Status != MarketStatus.Online || !o.IsOpen())
            {
                return Refuse(note, "The selection is no longer offered.");
            }
            legs.Add(new Leg(pick, e!, m, o));
        }
        if (r.FillIdWager > 0)
        {
            return Fill(p, r, legs, note);
        }
        foreach (Leg leg in legs.Where(l => l.Pick.PointsPurchased > 0 && r.WagerType != CWagerType.W_TEASER))
        {
            if (!BuyPoints(p.Metadata, leg))
            {
                return Refuse(note, "These points cannot be bought.");
            }
        }
        bool freePlay = r.Picks.Any(pick => pick.UseFreePlay);
        string? error = Price(p, r, legs, out decimal risk, out decimal win, out BetType? betType)
            ?? Limits(p.Metadata, r, legs, risk, betType!)
            ?? ((double)risk > (freePlay ? p.Balance.FreePlayAmount : p.Balance.AvailableBalance)
                ? Invariant($"Insufficient balance: the wager risks {risk} and {(freePlay ? p.Balance.FreePlayAmount : p.Balance.AvailableBalance)} is available.")
                : null);
        if (error is not null)
        {
            return Refuse(note, error);
        }

        if (freePlay)
        {
            p.Balance.FreePlayAmount -= (double)risk;
        }
        else
        {
            p.Balance.AvailableBalance -= (double)risk;
            p.Balance.RealAvailableBalance -= (double)risk;
        }
        p.Balance.AmountAtRisk += (double)risk;
        p.Balance.TimeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        DateTime now = DateTime.UtcNow;
        int ticket = s.NextTicket(), wagerId = s.NextWager();
        string label = Labels[r.WagerType];
        List<string> lines = legs.Select(Describe).ToList();
        p.OpenBets.Add(new OpenBet
        {
            TicketNumber = ticket, IdWager = wagerId, PlacedDate = now, HeaderDescription = label, HeaderDescriptionLang = label,
            RiskAmount = (float)risk, WinAmount = (float)win, WagerType = r.WagerType, IdWagerType = betType!.WagerTypeId,
            OpenPlay = r.OpenSpots, LoginName = p.Metadata.PlayerName, Ip = "", IdEvent = (int)legs[0].Event.Id,
            EventDesc = legs[0].Event.Name, GameDescription = legs[0].Event.Name,
            BetDetails = legs.Select((l, i) => new OpenBetDetail
                {
                    IdGame = (int)l.Market.FixtureId, GameDateTime = GameDate(l), IdSport = l.Odd.DSpId!,
                    DetailDescription = lines[i], DetailDescriptionLang = lines[i]
                })
                .Concat(Enumerable.Range(0, r.OpenSpots).Select(_ => new OpenBetDetail
                {
                    IdSport = legs[0].Odd.DSpId!, DetailDescription = "Open spot", DetailDescriptionLang = "Open spot"
                })).ToArray()
        });
        p.History.Add(new PlayerHistoryWager
        {
            Id = wagerId, Type = label, Description = string.Join(" / ", lines), PlacedDate = now, LastModification = now,
            Result = "Pending", Risk = risk, Win = win,
            Picks = legs.Select((l, i) => new PlayerHistoryPick
            {
                GameId = (int)l.Market.FixtureId, GameDate = GameDate(l), Description = lines[i], Amount = l.Pick.Amount, Result = "Pending"
            }).ToList()
        });
        p.Transactions.Add(new PlayerHistoryTransaction { Id = wagerId, Date = now, Description = $"{label} ticket #{ticket}", Amount = -risk, Type = "Wager" });

        note.WagerState = WagerState.Completed;
        note.WagerPosted = new WagerSlip
        {
            UseFreePlayAvailable = freePlay,
            FreePlayAvailable = (decimal)p.Balance.FreePlayAmount,
            Details =
            [
                new WagerCompiled
                {
                    Amount = legs[0].Pick.Amount, Risk = risk, Win = win, IDWT = betType.WagerTypeId, RiskWin = r.RiskWin,
                    WagerType = (byte)r.WagerType, TicketNumber = ticket.ToString(), FillIdWager = r.FillIdWager,
                    RoundRobinCombinations = legs[0].Pick.RoundRobinCombinations.ToString(),
                    Details = legs.Select((l, i) => new WagerDetail
                    {
                        IdSport = l.Odd.DSpId!, IdGameType = l.Odd.DGtId ?? 0, Description = lines[i], DescriptionEng = lines[i],
                        EventDescription = l.Event.Name, GameDateTime = GameDate(l), Period = (byte)(l.Market.PeriodNumber ?? 0),
                        OriginalOdds = l.Odd.Price ?? 0, OriginalPoints = (float)(l.Odd.Line ?? 0), IsMLine = l.Market.Type == MarketType.Moneyline
                    }).ToList()
                }
            ]
        };
        return note;
    }

    /// <summary>
    /// Risk and win of the wager at the picks' prices, and the player's wager type it is placed as.
    /// </summary>
    private static string? Price(PlayerData p, CreateWagerRequest r, List<Leg> legs, out decimal risk, out decimal win, out BetType? betType)
    {
        risk = win = 0;
        betType = null;
        int n = legs.Count;
        if (n == 0 || !Labels.TryGetValue(r.WagerType, out string? label))
        {
            return "The wager type or its picks are not valid.";
        }
        if (legs.Any(l => l.Pick.Price is > -100 and < 100))
        {
            return "A pick has no valid price.";
        }
        BetType[] offered = p.Metadata.BetType.Where(b => b.SportId == legs[0].Odd.DSpId && b.WagerTypes == (int)r.WagerType).ToArray();
        BetType? byId = offered.FirstOrDefault(b => b.WagerTypeId == r.IdWagerType);
        WagerPick first = legs[0].Pick;
        switch (r.WagerType)
        {
            case CWagerType.W_STRAIGHT when n == 1:
                betType = byId ?? offered.FirstOrDefault();
                (risk, win) = Single(first, first.Price);
                break;
            case CWagerType.W_PARLAY when n + r.OpenSpots >= 2:
                betType = byId ?? offered.FirstOrDefault(b => b.NumTeams == n + r.OpenSpots);
                risk = first.Amount;
                // An open spot counts at the wager type's default price until it is filled.
                IEnumerable<WagerPick> spots = Enumerable.Repeat(new WagerPick { Price = (int)(betType?.OddsDefault ?? -110) }, r.OpenSpots);
                win = Math.Min(ParlayWin(legs.Select(l => l.Pick).Concat(spots), risk), betType?.MaxPayoutLimit > 0 ? betType.MaxPayoutLimit.Value : decimal.MaxValue);
                break;
            case CWagerType.W_TEASER when n >= 2:
                betType = byId ?? offered.FirstOrDefault(b => b.NumTeams == n + r.OpenSpots);
                if (betType is not null)
                {
                    // The teaser pays its wager type's price.
                    (risk, win) = Single(first, (int)betType.PayOuts);
                }
                break;
            case CWagerType.W_ROUNDROBIN when first.RoundRobinCombinations >= 2 && first.RoundRobinCombinations < n:
                betType = byId ?? offered.FirstOrDefault(b => b.NumTeams == first.RoundRobinCombinations);
                List<List<WagerPick>> parlays = Combinations(legs.Select(l => l.Pick).ToList(), first.RoundRobinCombinations);
                risk = first.Amount * parlays.Count;
                // Each parlay of the round robin is paid (and rounded) on its own.
                win = parlays.Sum(parlay => Math.Round(ParlayWin(parlay, first.Amount), 2));
                break;
            case CWagerType.W_IFWIN or CWagerType.W_IFACTION or CWagerType.W_IFLOSE or CWagerType.W_IFLOSEACTION
                or CWagerType.W_REVERSEWIN or CWagerType.W_REVERSEACTION when n >= 2:
                betType = byId ?? offered.FirstOrDefault();
                if (betType?.MaxPickNumbers > 0 && n > betType.MaxPickNumbers)
                {
                    return $"At most {betType.MaxPickNumbers} picks are allowed in a {label}.";
                }
                // An if-bet risks its largest leg; a reverse is the chain both ways.
                int ways = r.WagerType is CWagerType.W_REVERSEWIN or CWagerType.W_REVERSEACTION ? 2 : 1;
                var singles = legs.Select(l => Single(l.Pick, l.Pick.Price)).ToList();
                risk = ways * singles.Max(x => x.Risk);
                win = ways * singles.Sum(x => x.Win);
                break;
        }
        if (betType is null)
        {
            return $"A {label} of {n} picks is not offered to this player.";
        }
        risk = Math.Round(risk, 2);
        win = Math.Round(win, 2);
        return null;
    }

    private static string? Limits(PlayerMetadata m, CreateWagerRequest r, List<Leg> legs, decimal risk, BetType betType)
    {
        if (risk <= 0)
        {
            return "The amount must be more than zero.";
        }
        if (risk < m.MinWager || (m.MaxWager > 0 && risk > m.MaxWager))
        {
            return Invariant($"The wager must risk between {m.MinWager} and {m.MaxWager}.");
        }
        if (betType.MaxRisk > 0 && risk > betType.MaxRisk)
        {
            return Invariant($"The maximum risk of a {betType.Description} is {betType.MaxRisk}.");
        }
        foreach (Leg leg in legs)
        {
            GameTypeLimits? limits = m.GameTypesLimits.FirstOrDefault(g => g.IdGameType == leg.Odd.DGtId && g.IdSport == leg.Odd.DSpId);
            decimal limit = limits is null ? 0 : r.WagerType switch
            {
                CWagerType.W_STRAIGHT => leg.Market.Type switch
                {
                    MarketType.Spread => limits.Side,
                    MarketType.OverUnder or MarketType.HomeTeamTotal or MarketType.AwayTeamTotal => limits.Total,
                    _ => limits.MoneyLIne
                },
                CWagerType.W_PARLAY or CWagerType.W_ROUNDROBIN => limits.Parlays,
                CWagerType.W_TEASER => limits.Teasers,
                CWagerType.W_REVERSEWIN or CWagerType.W_REVERSEACTION => limits.Reverses,
                _ => limits.IfBets
            };
            if (limit > 0 && risk > limit)
            {
                return Invariant($"The wager is over the limit of {limit} for {leg.Event.Name}.");
            }
        }
        PlayerLiveProfile? live = m.LineProfile?.PlayerLiveProfile;
        if (r.IsLive && live is not null)
        {
            if (!live.EnableLive || live.BlockedSports.Split(',').Contains(legs[0].Event.SportId.ToString()))
            {
                return "Live betting on this sport is not offered to this player.";
            }
            if (r.WagerType != CWagerType.W_STRAIGHT && !live.EnableParlay)
            {
                return "Live parlays are not offered to this player.";
            }
        }
        return null;
    }

    /// <summary>
    /// Fills open spots of the player's open bet FillIdWager: each pick takes the place of one open
    /// spot. The bet's risk and win were taken when it was placed.
    /// </summary>
    private static WagerStateNotify Fill(PlayerData p, CreateWagerRequest r, List<Leg> legs, WagerStateNotify note)
    {
        OpenBet? open = p.OpenBets.FirstOrDefault(b => b.IdWager == r.FillIdWager);
        if (open?.BetDetails is null || open.OpenPlay < legs.Count)
        {
            return Refuse(note, "The open bet has no open spot for these picks.");
        }
        List<OpenBetDetail> details = [.. open.BetDetails];
        foreach (Leg l in legs)
        {
            string line = Describe(l);
            details[details.FindIndex(d => d.IdGame == 0)] = new OpenBetDetail
            {
                IdGame = (int)l.Market.FixtureId, GameDateTime = GameDate(l), IdSport = l.Odd.DSpId!, DetailDescription = line, DetailDescriptionLang = line
            };
        }
        open.BetDetails = [.. details];
        open.OpenPlay -= legs.Count;
        note.WagerState = WagerState.Completed;
        note.WagerPosted = new WagerSlip
        {
            Details = [new WagerCompiled { TicketNumber = open.TicketNumber.ToString(), FillIdWager = r.FillIdWager, Risk = (decimal)open.RiskAmount, Win = (decimal)open.WinAmount, IDWT = open.IdWagerType, WagerType = (byte)open.WagerType }]
        };
        return note;
    }

    /// <summary>
    /// Moves a spread or total pick's line and price by its bought points, half a point at a time at
    /// the price the player's straight limits give: the half-point price (on and off football's 3
    /// and 7, that price and its surcharge where buying there is allowed), and from the second half
    /// point on the default juice as well. False when the points cannot be bought.
    /// </summary>
    private static bool BuyPoints(PlayerMetadata m, Leg l)
    {
        bool total = l.Market.Type == MarketType.OverUnder;
        PlayerProfileStraightLimit? limit = m.PlayerProfileStraightLimit.FirstOrDefault(x => x.IdSport == l.Odd.DSpId);
        if (limit is null || l.Pick.Line is null || l.Market.Type is not (MarketType.Spread or MarketType.OverUnder)
            || l.Pick.PointsPurchased > (total ? limit.TotalPointsPurchaseMax : limit.SpreadPointsPurchaseMax))
        {
            return false;
        }
        // Buying on an over lowers its line, so it is moved as a negative number.
        bool over = l.Pick.Side == OddSide.Over;
        decimal line = over ? -l.Pick.Line.Value : l.Pick.Line.Value;
        int price = l.Pick.Price;
        for (decimal bought = 0.5m; bought <= (decimal)l.Pick.PointsPurchased; bought += 0.5m)
        {
            int half = total ? limit.TotalPriceHalfPoints : limit.SpreadPriceHalfPoints;
            int surcharge = l.Odd.DSpId is not ("NFL" or "CFB") ? half : line switch
            {
                2.5m or -3.5m => limit.CanBuyOn3 ? half + limit.On3Surcharge * (limit.SurchargeTwice_3pts ? 2 : 1) : 0,
                3m or -3m => limit.CanBuyOff3 ? half + limit.Off3Surcharge * (limit.SurchargeTwice_3pts ? 2 : 1) : 0,
                6.5m or -7.5m => limit.CanBuyOn7 ? half + limit.On7Surcharge * (limit.SurchargeTwice_7pts ? 2 : 1) : 0,
                7m or -7m => limit.CanBuyOff7 ? half + limit.Off7Surcharge * (limit.SurchargeTwice_7pts ? 2 : 1) : 0,
                _ => half
            };
            surcharge += (int)((bought - 0.5m) / 0.5m * (total ? limit.TotalJuiceDefault : limit.SpreadJuiceDefault));
            if (surcharge <= 0)
            {
                return false;
            }
            line += limit.SkipHalfPoint && line is -1 or 0 ? 1 : 0.5m;
            // Across even money the price goes from +100 to -100 (+105 less 10 is -105).
            price = price <= 0 || price - surcharge >= 100 ? price - surcharge : -(100 + surcharge - (price - 100));
        }
        l.Pick.Line = over ? -line : line;
        l.Pick.Price = price;
        return true;
    }

    private static WagerStateNotify Refuse(WagerStateNotify note, string message)
    {
        note.WagerState = WagerState.Invalid;
        note.ErrorMessage = message;
        return note;
    }

    private static decimal WinFor(int price, decimal risk) => price > 0 ? risk * price / 100 : risk * 100 / -price;

    private static (decimal Risk, decimal Win) Single(WagerPick pick, int price) => pick.RiskOrWinType == WinEntered
        ? (price > 0 ? pick.Amount * 100 / price : pick.Amount * -price / 100, pick.Amount)
        : (pick.Amount, WinFor(price, pick.Amount));

    /// <summary>True odds: the risk times the product of the legs' decimal prices, less the risk.</summary>
    private static decimal ParlayWin(IEnumerable<WagerPick> picks, decimal risk) =>
        risk * (picks.Aggregate(1m, (product, pick) => product * (1 + WinFor(pick.Price, 1))) - 1);

    private static List<List<WagerPick>> Combinations(List<WagerPick> picks, int size) => size == 0
        ? [[]]
        : picks.SelectMany((pick, i) => Combinations(picks.Skip(i + 1).ToList(), size - 1).Select(rest => rest.Prepend(pick).ToList())).ToList();

    private static DateTime GameDate(Leg l) => l.Event.Fixtures.FirstOrDefault(f => f.Id == l.Market.FixtureId)?.Date ?? l.Event.Fixtures.First().Date ?? default;

    private static string Describe(Leg l)
    {
        string selection = l.Odd.Side is OddSide.Over or OddSide.Under or OddSide.Draw
            ? l.Odd.Side.ToString()
            : l.Event.Fixtures.SelectMany(f => f.Contestants).FirstOrDefault(c => c.Id == l.Odd.ContestantId)?.Name ?? l.Odd.Side.ToString();
        decimal? line = l.Pick.Line ?? l.Odd.Line;
        string points = line is null ? "" : Invariant($" {(l.Market.Type == MarketType.Spread && line > 0 ? "+" : "")}{line}");
        return Invariant($"{l.Event.Name}: {selection}{points} {(l.Pick.Price > 0 ? "+" : "")}{l.Pick.Price}");
    }

    private static string Invariant(FormattableString text) => text.ToString(CultureInfo.InvariantCulture);
}

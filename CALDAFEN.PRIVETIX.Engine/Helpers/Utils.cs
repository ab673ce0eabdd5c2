/*
 * Flattens an Event and its nested markets into one record per market, and holds the lookups that
 * this needs: a period-type table keyed by sport id, league ids grouped by short description, and
 * a conversion from UTC to Los Angeles time. GetFlattenedMarkets drives the flow. For each market
 * it copies the event-level fields, calls GetPeriodType with the market's period number and the
 * event's sport id, and calls IsMajorAmericanSport with the event's league id. The only shared
 * state is static: _periodConfig is parsed once from the periods JSON, and _leagueIdsByDescription
 * is built by a field initializer, and no member writes to either afterwards. No call order is
 * required, but every member depends on both static initializers succeeding. ConvertDateToPacific
 * uses none of the tables and relies only on NodaTime's tz database.
 */
using System.Text.Json;
using NodaTime;
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PRIVETIX.Engine.Helpers;

/// <summary>
/// Members keep no per-call state and only read the static tables, so a result depends on nothing
/// but the arguments and those tables. The periods constant can sit anywhere in the class because a
/// const is not a runtime initializer, while the two readonly fields are initialized in textual
/// order before any member runs. When the table text is edited, a key that binds to no property of
/// PeriodConfig or PeriodNumber is ignored rather than rejected, so the affected property silently
/// keeps its default.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Period table keyed by sport. Each block lists every SportId that shares one set of period
    /// numbers, and maps each Number to a PeriodType value. A sport id must appear in at most one
    /// block, because the lookup takes the first block containing it. Numbers within a block need
    /// not be contiguous: sport 4 jumps from 6 to 9, and sport 19 jumps from 3 to 6.
    /// </summary>
    private const string periods = """
                                   [
                                     {
                                       "SportId": [ 1 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 10
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 11
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 12
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 2, 13, 16, 18, 26, 27, 29 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 20
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 21
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 3 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 1
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 20
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 21
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 30
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 31
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 4 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 1
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 20
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 21
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 40
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 41
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 42
                                         },
                                         {
                                           "Number": 6,
                                           "Type": 43
                                         },
                                         {
                                           "Number": 9,
                                           "Type": 89
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 5 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 50
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 51
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 52
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 6 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 2
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 7, 55, 70, 72 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 8 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 30
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 31
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 9 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 1
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 60
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 10, 33, 34 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 50
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 51
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 52
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 53
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 54
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 11 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 70
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 71
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 72
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 73
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 74
                                         },
                                         {
                                           "Number": 6,
                                           "Type": 75
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 12 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 1
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 110
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 111
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 112
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 113
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 114
                                         },
                                         {
                                           "Number": 6,
                                           "Type": 115
                                         },
                                         {
                                           "Number": 7,
                                           "Type": 116
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 14 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 80
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 81
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 82
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 15, 39 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 1
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 20
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 21
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 40
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 41
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 42
                                         },
                                         {
                                           "Number": 6,
                                           "Type": 43
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 17, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 56, 57, 58, 60, 62, 63 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 5
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 19 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 1
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 80
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 81
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 82
                                         },
                                         {
                                           "Number": 6,
                                           "Type": 89
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 20 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 3
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 22 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 2
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 90
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 91
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 92
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 93
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 94
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 24 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 4
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 28 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 100
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 30 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 1
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 20
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 21
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 31 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 10
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 11
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 12
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 13
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 14
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 32 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 10
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 11
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 12
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 13
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 14
                                         },
                                         {
                                           "Number": 6,
                                           "Type": 15
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 35 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 1
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 50
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 51
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 52
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 53
                                         },
                                         {
                                           "Number": 5,
                                           "Type": 54
                                         }
                                       ]
                                     },
                                     {
                                       "SportId": [ 36 ],
                                       "Periods": [
                                         {
                                           "Number": 0,
                                           "Type": 0
                                         },
                                         {
                                           "Number": 1,
                                           "Type": 80
                                         },
                                         {
                                           "Number": 2,
                                           "Type": 81
                                         },
                                         {
                                           "Number": 3,
                                           "Type": 82
                                         },
                                         {
                                           "Number": 4,
                                           "Type": 83
                                         }
                                       ]
                                     }
                                   ]
                                   """;
    /// <summary>
    /// True only when the description matches a dictionary key exactly, including case, and that
    /// key lists the id. For example, "NBA" with 487 gives true, while "nba" with 487 gives false.
    /// </summary>
    public static bool IsThisLeagueDescription(string leagueDescription, uint leagueId)
    {
        // An unknown description or a null description returns false rather than throwing, because
        // Any just finds no matching key.
        return _leagueIdsByDescription.Any(l => l.Key == leagueDescription && l.Value.ToList().Contains(leagueId));
    }
    
    /// <summary>
    /// Produces one record per market, copying the event-level league, sport, name and fixture onto
    /// each one. The output order follows primaryEvent.Markets.
    /// </summary>
    public static List<FlattenedMarket> GetFlattenedMarkets(Event primaryEvent)
    {
        // Always returns a list, never null. An event with no markets gives an empty list.
        var marketList = new List<FlattenedMarket>();

        // A null Markets collection makes the foreach throw NullReferenceException instead of
        // producing an empty list. Each pass repeats both lookups, GetPeriodType scanning the
        // period blocks from the start and IsMajorAmericanSport scanning every league group, even
        // though the sport id and league id are the same for every market of the event. An event
        // with ten markets therefore runs the league scan ten times and gets the same answer each
        // time.
        foreach (var market in primaryEvent.Markets)
        {
            // Throws for a sport missing from the period table, even when the event has markets.
            // An event with no markets returns an empty list without ever calling this.
            var periodType                = GetPeriodType(market.PeriodNumber, primaryEvent.SportId);
            // Fixture is resolved by matching FixtureId against the event's Fixtures in list
            // order. With fixtures whose ids are 5 and 7, a market whose FixtureId is 7 gets the
            // second one, and one whose FixtureId is 9 gets null. If two fixtures share an id, the
            // earlier one is used. A null Fixtures collection makes FirstOrDefault throw
            // ArgumentNullException, and a null League makes the LeagueName line throw
            // NullReferenceException. The major flag is computed from League.Id, not from the
            // LeagueId copied a few lines above, so if those two values ever differed, the flag
            // would follow the League object.
            var flattenedMarket = new FlattenedMarket
            {
                EventId          = primaryEvent.Id,
                Id               = market.Id,
                Cutoff           = market.Cutoff,
                LeagueId         = primaryEvent.LeagueId,
                SportId          = primaryEvent.SportId,
                Name             = primaryEvent.Name,
                Odds             = market.Odds,
                MarketType       = market.Type,
                PeriodNumber     = market.PeriodNumber,
                PeriodType       = periodType,
                Status           = market.Status,
                ProviderKey      = market.ProviderKey,
                FixtureId        = market.FixtureId,
                Fixture          = primaryEvent.Fixtures.FirstOrDefault(f => f.Id == market.FixtureId),
                LeagueName       = primaryEvent.League.Name,
                IsMajorAmericanSport = IsMajorAmericanSport(primaryEvent.League.Id)
            };
            
            // Iterates a copy so ForEach is available on any collection type of Odds. The
            // assignments still reach the original odds objects.
            flattenedMarket.Odds.ToList().ForEach(o =>
            {
                // Rewrites a price of -100 as 100 on every odds entry before the record is stored.
                // This mutates the Odds objects that are shared with the source market, since the
                // flattened market holds the same references. The ToList copy only changes the
                // list being iterated, not the elements.
                o.Price = o.Price == -100 ? 100 : o.Price;
            });
            
            // Records are appended in the order the markets are enumerated, with no check for
            // duplicates. Two markets that carry the same Id produce two records, each with its
            // own period lookup and fixture match.
            marketList.Add(flattenedMarket);
        }

        // The caller receives a new list and owns it, but the records still reference the event's
        // own Odds objects, so the price rewrite has already changed the source event by the time
        // this returns. Flattening the same event again gives the same prices: a -100 became 100
        // on the first pass and stays 100, while a -110 is left as -110 on both passes.
        return marketList;
    }
    
    /// <summary>
    /// League ids grouped by short description. One description can cover several provider league
    /// ids. The same id could appear under two keys, and both lookups below would then match.
    /// </summary>
    private static readonly Dictionary<string, uint[]> _leagueIdsByDescription = new()
    {
        {
            "CBB", [493, 497, 583, 207083, 339189, 339711, 339887, 339911, 345835]
        },
        {
            "NBA", [487, 488, 5270, 198606, 198921, 200665, 337862]
        },
        {
            "NFL", [889, 894, 4347, 200920, 202287]
        },
        {
            "NHL", [1456, 5445, 199272, 199275, 199772, 345751]
        },
        {
            "CFB", [880, 881, 885, 192466, 202331, 339421, 339782]
        },
        {
            "MLB", [214, 246, 5425, 192731, 192732, 194682, 197781, 199510, 340245, 345650]
        },
        {
            "WNBA", [578, 579, 582, 196753, 339915]
        }
    };
    
    /// <summary>
    /// Checks the league id against the listed descriptions only, so WNBA league ids return false
    /// even though they are in the dictionary. An id in no group also returns false.
    /// </summary>
    public static bool IsMajorAmericanSport(uint leagueId)
    {
        // Adding a key to the dictionary does not make it count as major until it is also listed
        // here.
        var shortDescList = new[] { "NBA", "NFL", "NHL", "CFB", "CBB", "MLB" };
        // Linear scan over every group; each Contains call copies the array into a list first.
        return _leagueIdsByDescription.Any(l => shortDescList.Contains(l.Key) && l.Value.ToList().Contains(leagueId));
    }
    
    /// <summary>
    /// Built once, when the type is first used, from the JSON text above. A malformed edit to that
    /// text makes the static initializer throw, and after that every member of Utils fails with
    /// TypeInitializationException, not just GetPeriodType.
    /// </summary>
    private static readonly IEnumerable<PeriodConfig> _periodConfig = JsonSerializer.Deserialize<IEnumerable<PeriodConfig>>(periods);
    
    /// <summary>
    /// The lookup has two stages. The first block whose SportId array contains sportId is chosen,
    /// and its Periods are then filtered by Number. Sport 13 shares the second block with sport 2,
    /// so number 1 gives the Type 20 entry for both. Sport 4 with number 7 finds no entry, because
    /// that block jumps from 6 to 9, and returns PeriodType.Undefined. A null number matches no
    /// entry unless a Number is itself null, and every Number in the table is set, so a null period
    /// always comes back as Undefined for a known sport. Type values are read as integers into the
    /// enum, and no value is checked against the enum's named members.
    /// </summary>
    public static PeriodType GetPeriodType(ushort? number, ushort sportId)
    {
        // Throws InvalidOperationException when no config entry lists the sport, because First is
        // used instead of FirstOrDefault. An unknown period number for a known sport only yields
        // PeriodType.Undefined. A new sport therefore has to be added to the periods table before
        // any of its markets are flattened.
        var resultPeriods = _periodConfig.First(p => p.SportId.Contains(sportId)).Periods.Where(p => p.Number == number);

        // Reuses the sequence when it is already an array, so the Where query is not enumerated a
        // second time by Any and Select.
        var result = resultPeriods as PeriodNumber[] ?? resultPeriods.ToArray();
        // If a sport's block listed the same Number twice, the first listed entry would win. For
        // example, sport 4 with number 9 yields the Type 89 entry.
        return result.Any() ? result.Select(p => p.Type).First() : PeriodType.Undefined;
    }
    
    /// <summary>
    /// Returns the Los Angeles wall-clock time with Kind Unspecified, so the result carries no
    /// offset. Daylight saving is applied from the tz database: UTC 2024-01-15 20:00 gives 12:00
    /// (UTC-8), and UTC 2024-07-15 20:00 gives 13:00 (UTC-7).
    /// </summary>
    public static DateTime ConvertDateToPacific(DateTime utcTime)
    {
        // Keeps the input so the fallback below can still produce a value if the zone conversion
        // throws.
        var pacificTime = utcTime;
        // Any exception raised inside the block goes to the catch, whether it comes from the zone
        // lookup or from the conversion, and it is neither rethrown nor logged. The caller always
        // gets a DateTime back and cannot tell which path produced it. The fallback's AddHours
        // runs outside the try, so an input within seven hours of DateTime.MinValue would make the
        // fallback itself throw ArgumentOutOfRangeException, which then reaches the caller.
        try
        {
            // The zone is resolved by id on every call from NodaTime's bundled tz data. An id that
            // the provider does not know raises DateTimeZoneNotFoundException, which the catch
            // then turns into the fixed-offset path. Converting from an instant always gives
            // exactly one local time, but two different inputs can give the same reading. On the
            // autumn changeover day, 08:30 UTC falls in daylight time and 09:30 UTC falls in
            // standard time, and both come out as 01:30. Because the result has no offset, the two
            // cannot be told apart afterwards.
            var timeZone                  = DateTimeZoneProviders.Tzdb["America/Los_Angeles"];
            // The Kind is forced to Utc so FromDateTimeUtc accepts Local or Unspecified inputs;
            // the clock value is reinterpreted, not converted. A Local 10:00 is therefore treated
            // as 10:00 UTC.
            pacificTime = Instant.FromDateTimeUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc)).InZone(timeZone)
                        .ToDateTimeUnspecified();
        }
        catch
        {
            // Fallback applies a fixed UTC-7 offset, which matches Pacific daylight time only. In
            // winter the result comes out one hour later than the zone-based path. For example,
            // UTC 20:00 gives 13:00 here, where the zone path gives 12:00. The result's Kind stays
            // whatever the input had.
            pacificTime = pacificTime.AddHours(-7);
        }
        // Kind is Unspecified when the zone path succeeds, and it is the input's own Kind when the
        // fallback ran. Converting the value back to UTC needs the Los Angeles zone rules, not a
        // fixed seven or eight hours, since the offset depends on the date.
        return pacificTime;
    }
}

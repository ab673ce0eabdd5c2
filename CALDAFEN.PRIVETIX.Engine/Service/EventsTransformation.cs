/*
 * Turns sports events into transformed copies by running the configured user profiles over their
 * markets and odds. Each market is first flattened together with its event's league, sport and
 * fixture data. Profile actions are then applied in a fixed order: an early group, a general pass,
 * forced special prices and defaults, a late group, price filters and finally "Rebates". Live
 * events take a separate path with a reduced set of actions and odds limits. The action names in
 * the profiles are checked by reflection against the public methods of MarketTransformations, and
 * each action is called with the matched markets. Profile objects are shared across calls, and
 * their Return value is changed as the profiles are applied.
 */
using AutoMapper;
using System.Data;
using System.Linq.Dynamic.Core;
using System.Reflection;
using CALDAFEN.PRIVETIX.Engine.Helpers;
using CALDAFEN.PRIVETIX.Engine.Helpers.GroupRules;
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using EventModel = CALDAFEN.PRIVETIX.Engine.Messages.Components.Event;
using Profile = CALDAFEN.PRIVETIX.Engine.Messages.Models.Profile;
using CALDAFEN.PRIVETIX.Engine.Service.Extensions;

namespace CALDAFEN.PRIVETIX.Engine.Service
{
    /// <summary>
    /// Holds one UserProfile set, the shared Params instance and an AutoMapper mapper, and turns
    /// events into results that carry either the transformed event or an error status.
    /// </summary>
    public class EventsTransformation
    {
        #region Private attributes

        /// <summary>
        /// Action names run before all other profiles on non-live events, with Return reset to 0
        /// before each run.
        /// </summary>
        private readonly string[] processTheseAtFirst;
        /// <summary>
        /// Action names held back until after the special-price and default-odds steps, also with
        /// Return reset to 0.
        /// </summary>
        private readonly string[] processTheseLast;
        private readonly string[] processTheseForLive;
        private readonly Params _params;
        private readonly UserProfile _profiles;
        private readonly IMapper _mapper;
        private static readonly string[] actionsTakingRuleParams = new string[] { "VIPClubAction", "PriceTransform" };

        #endregion Private attributes

        #region Public Constructor

        public EventsTransformation(UserProfile profiles)
        {
            // The four "at first" names together with the six "last" names and "Rebates" make up
            // the set that the general pass skips.
            processTheseAtFirst = new string[] { "SetOddsLineEspecial", "SetOddsValueEspecial", "HideLeague", "HideOddsbyGameTypeId" };
            processTheseLast = new string[] { "MoneyLineTruncate", "MoneyLineTruncateByIdSport", "MoneyLineHideByIdSport", "MoneyLineMaxHide", "HideOddsbyOddIndex", "HideOddsbyContestantId" };
            // Only "HideLeague" among these changes markets in ApplyLiveProfile; for the other
            // names there, only Return is reset.
            processTheseForLive = new string[] { "HideLeague", "HideOddsbyOddIndex", "HideOddsbyContestantId", "HideOddsbyGameTypeId" }; // Somente essas que serão processado
            // Params comes from GetInstance, so every instance uses the same Params object, which
            // is passed to the actions listed in actionsTakingRuleParams.
            _params = Params.GetInstance();
            _profiles = profiles ?? throw new ArgumentNullException(nameof(profiles));
            // A mapper is built for each instance from the MapperHelper profile and is used later
            // to map flattened markets back into Market objects.
            MapperConfiguration config = new MapperConfiguration(m =>
            {
                m.AddProfile(new MapperHelper());
            });
            _mapper = config.CreateMapper();
        }

        #endregion Public Constructor

        #region Public Methods
        /// <summary>
        /// Verify all profiles and returns wished response
        /// </summary>
        public Response SetConfig()
        {
            // The returned name is upper-cased, and an empty string means every profile action
            // resolved to a method.
            var invalidMethod = ValidActionMethods();
            if (invalidMethod != string.Empty && invalidMethod != "NOACTION" && invalidMethod != "RETURN")
            {
                return new()
                {
                    StatusCode = StatusCode.ActionUndefined,
                    Description = $"Method [{invalidMethod}] undefined"
                };
            }
            return new Response();
        }

        /// <summary>
        /// Returns one result per input event, in input order, and a null item yields an
        /// EmptyorNullEvent result and does not stop the loop.
        /// </summary>
        public List<PRIVETIXResults> ApplyTransformations(List<EventModel> events)
        {
            var response = new List<PRIVETIXResults>();
            foreach (var eventItem in events)
            {
                response.Add(ApplyTransformations(eventItem));
            }
            return response;
        }

        /// <summary>
        /// Returns the transformed clone with a fresh Response, or a null Event with the status of
        /// the first failing step, and any exception is turned into UndefinedError.
        /// </summary>
        public PRIVETIXResults ApplyTransformations(EventModel primaryEvent)
        {
            try
            {
                if (primaryEvent == null)
                {
                    return new PRIVETIXResults
                    {
                        Event = null,
                        Response = new Response { StatusCode = StatusCode.EmptyorNullEvent }
                    };
                }
                // League and Sport are required only for pre-match events, while live events may
                // lack them because CreateFlattenMarket falls back to LeagueId and SportId.
                if (!primaryEvent.IsLive)
                {
                    if (primaryEvent.League == null)
                    {
                        return new PRIVETIXResults
                        {
                            Event = null,
                            Response = new Response { StatusCode = StatusCode.NullLeague }
                        };
                    }

                    if (primaryEvent.Sport == null)
                    {
                        return new PRIVETIXResults
                        {
                            Event = null,
                            Response = new Response { StatusCode = StatusCode.NullSport }
                        };
                    }
                }
                // The work is done on a clone, and each flattened market refers to the clone's
                // odds objects, so price changes on flattened markets act on the clone's odds.
                var newEvent = (EventModel)primaryEvent.Clone();
                List<(FlattenedMarket, Response)> flattenedMarkets = [];
                foreach (var market in newEvent.Markets)
                {
                    var periodType = Utils.GetPeriodType(market.PeriodNumber, newEvent.SportId);
                    if (periodType == PeriodType.Undefined)
                    {
                        flattenedMarkets.Add((new(), new()
                        {
                            Description = $"PeriodNumber[{market.PeriodNumber}] in Market[{market.Id}] - Undefined",
                            StatusCode = StatusCode.PeriodNumberUndefined
                        }));
                    }
                    else
                    {
                        // A fresh Response is the success marker here, and the check below treats
                        // any non-OK status as a failure.
                        flattenedMarkets.Add((CreateFlattenMarket(newEvent, market, periodType), new()));
                    }
                }
                // One undefined period rejects the whole event, and the error returned is that of
                // the first such market in market order.
                if (flattenedMarkets.Any(r => r.Item2.StatusCode != StatusCode.OK))
                {
                    return new PRIVETIXResults
                    {
                        Event = null,
                        Response = flattenedMarkets.First(r => r.Item2.StatusCode != StatusCode.OK).Item2
                    };
                }
                var validMarkets = flattenedMarkets.Select(r => r.Item1).ToList();
                var response = new Response();
                // An event with no markets is returned as the original input object, not the
                // clone.
                if (validMarkets.Count == 0)
                {
                    return new PRIVETIXResults
                    {
                        Event = primaryEvent,
                        Response = response
                    };
                }

                // Processar tratamento para Player Live, que por enquanto e somente esporte será proibido
                if (primaryEvent.IsLive)
                {
                    // A missing live profile fails only when the event actually has markets,
                    // because the empty case has already returned.
                    if (_profiles.PlayerLiveProfile == null)
                    {
                        return new PRIVETIXResults
                        {
                            Event = null,
                            Response = new Response { StatusCode = StatusCode.EmptyorNullLiveProfile }
                        };
                    }
                    ApplyLiveProfile(validMarkets);
                }
                else
                {
                    // -----------------------------------------------------------------------
                    // Processa tratamentos antes da règra de Special Price que deve ser
                    // a ùltima a rodar para forçar o Spread para 1.90
                    // -----------------------------------------------------------------------

                    foreach (var profile in _profiles.Profiles.Where(p => processTheseAtFirst.Contains(p.Action.Name)))
                    {
                        profile.Return = 0; // tem varios tratamentos com Return 1, nesse momento necessário zerar ele
                        // A non-OK response from any profile stops the event at once, and markets
                        // already changed by earlier profiles are discarded with it.
                        response = ApplyProfile(profile, validMarkets);
                        if (response.StatusCode != StatusCode.OK)
                        {
                            return new PRIVETIXResults { Event = null, Response = response };
                        }
                    }

                    // This general pass also runs "RETURN" and "NOACTION" profiles, and Return is
                    // not reset here, so the configured Return of each profile decides whether
                    // matched markets are excluded.
                    var doNotProcessAtThisTime = processTheseLast.Concat(processTheseAtFirst).Concat(["Rebates"]).ToArray();
                    foreach (var profile in _profiles.Profiles.Where(p => !doNotProcessAtThisTime.Contains(p.Action.Name)))
                    {
                        response = ApplyProfile(profile, validMarkets);
                        if (response.StatusCode != StatusCode.OK)
                        {
                            return new PRIVETIXResults { Event = null, Response = response };
                        }
                    }
                    //Força Special Price em todas as linhas de handicap e totals
                    validMarkets.ToList().ForEach(m =>
                    {
                        // Clears the price of every odd whose index is listed for special prices,
                        // except in markets already excluded, so that the next step can refill it
                        // with the forced value.
                        m.Odds.Where(o => !m.Exclude && m.OddsIndexUsesSpecialPrices.Contains(o.Index))
                        .ToList().ForEach(o => o.Price = null);
                    });
                    //Força odds nos mercados de Spread e Total caso estejam nulas
                    validMarkets.Where(m => m.MarketType == MarketType.Spread || m.IsTotal()).ToList().ForEach(m =>
                    {
                        // Only Spread and total markets are refilled, and only for odds that had
                        // an original price, so odds without an original price stay null and are
                        // removed later.
                        m.Odds.Where(o => !o.Price.HasValue && o.OriginalPrice.HasValue).ToList().ForEach(o =>
                        {
                            // Example: an odd with DSpId "A" gets the OddsDefault value for key
                            // "A" when it exists, and gets -110 when DSpId is empty, OddsDefault
                            // is null or "A" is not a key.
                            o.Price = (string.IsNullOrEmpty(o.DSpId) || (_profiles.OddsDefault == null) || !_profiles.OddsDefault.Any(x => x.Key == o.DSpId)) ? -110 : _profiles.OddsDefault.First(x => x.Key == o.DSpId).Value;
                        });
                    });

                    // -----------------------------------------------------------------------
                    // Processa Tratamentos de Fim de Tratamento [ Segundo continuação no Rollback Devera estar por ultimo ]
                    // -----------------------------------------------------------------------
                    foreach (var profile in _profiles.Profiles.Where(p => processTheseLast.Contains(p.Action.Name)))
                    {
                        // The late group runs after the special prices are forced, so its
                        // truncating and hiding actions work on the final prices.
                        profile.Return = 0; // tem varios tratamentos com Return 1, nesse momento necessário zerar ele
                        response = ApplyProfile(profile, validMarkets);
                        if (response.StatusCode != StatusCode.OK)
                        {
                            return new PRIVETIXResults { Event = null, Response = response };
                        }
                    }
                }

                // Zera Odds que estão maiores que 99999 para não estourar inteiro no DSp
                validMarkets.ToList().ForEach(m =>
                {
                    // Example: a price of 150000 becomes null here, and the filters below then
                    // remove it.
                    m.Odds.Where(o => o.Price > 99999).ToList().ForEach(o =>
                    {
                        o.Price = null;
                    });
                });

                // ---------------------------------------------------
                // Filtros depois de todos Tratamentos
                // ---------------------------------------------------
                // Remove as odds cujo index tem preço nulo, nos mercados que não são MultiWayHeadToHead
                validMarkets.Where(m => m.MarketType != MarketType.MultiWayHeadToHead).ToList().ForEach(m =>
                {
                    // Drops every odd that shares an Index with any null-priced odd. For example,
                    // if index 2 has Over priced and Under null, both are removed, so a line never
                    // stays with only one side.
                    m.Odds = m.Odds.Where(x =>
                    !m.Odds.Any(o => !o.Price.HasValue && o.Index == x.Index)
                    ).ToList();
                });
                // Remove as odds sem preço nos mercados MultiWayHeadToHead
                validMarkets.Where(m => m.MarketType == MarketType.MultiWayHeadToHead).ToList().ForEach(m =>
                {
                    // In MultiWayHeadToHead markets each outcome stands alone, so only the
                    // null-priced odds themselves are dropped.
                    m.Odds =
                    m.Odds.Where(o => o.Price.HasValue).ToList();
                });

                // ---------------------------------------------------
                // Rollback do fim do tratamento
                // ---------------------------------------------------

                if (!primaryEvent.IsLive)
                {
                    // "Rebates" runs on non-live events only, and after the filters, so it sees
                    // only the odds that survived them.
                    foreach (var profile in _profiles.Profiles.Where(p => p.Action.Name == "Rebates"))
                    {
                        profile.Return = 0;
                        response = ApplyProfile(profile, validMarkets);
                        if (response.StatusCode != StatusCode.OK)
                        {
                            return new PRIVETIXResults { Event = null, Response = response };
                        }
                    }
                }

                // Remove os mercados marcados pelo HideLeague
                newEvent.Markets = _mapper.Map<ICollection<Market>>(validMarkets.Where(m => !m.ExcludebyHideLeague));

                // Maps -100 back to 100 after all transformations, since an action may have
                // produced -100 again. Null prices stay null because GetValueOrDefault gives 0 for
                // them.
                newEvent.Markets.ToList().ForEach(m =>
                {
                    m.Odds.ToList().ForEach(o =>
                    {
                        o.Price = o.Price.GetValueOrDefault() == -100 ? 100 : o.Price;
                    });
                });

                return new PRIVETIXResults { Event = newEvent, Response = new Response() };
            }
            catch (Exception ex)
            {
                // An exception anywhere in the pipeline, including one thrown by an action,
                // becomes UndefinedError with the exception message.
                return new PRIVETIXResults
                {
                    Event = null,
                    Response = new Response
                    {
                        StatusCode = StatusCode.UndefinedError,
                        Description = ex.Message
                    }
                };
            }
        }

        #endregion Public Methods

        #region private Methods

        /// <summary>
        /// League and sport ids are taken from the navigation objects when present and from the
        /// plain id fields otherwise, and the fixture is null when no fixture id matches.
        /// </summary>
        private static FlattenedMarket CreateFlattenMarket(EventModel newEvent, Market market, PeriodType periodType)
        {
            var flattenedMarket = new FlattenedMarket
            {
                EventId = newEvent.Id,
                Id = market.Id,
                Cutoff = market.Cutoff,
                LeagueId = newEvent.League == null ? newEvent.LeagueId : newEvent.League.Id,
                SportId = newEvent.Sport == null ? newEvent.SportId : newEvent.Sport.Id,
                Name = newEvent.Name,
                Odds = market.Odds,
                MarketType = market.Type,
                PeriodNumber = market.PeriodNumber,
                PeriodType = periodType,
                Status = market.Status,
                ProviderKey = market.ProviderKey,
                FixtureId = market.FixtureId,
                Fixture = newEvent.Fixtures.FirstOrDefault(f => f.Id == market.FixtureId),
                LeagueName = newEvent.League?.Name,
                SportName = newEvent.Sport?.Name,
                IsMajorAmericanSport = Utils.IsMajorAmericanSport(newEvent.LeagueId),
            };
            foreach (var odd in flattenedMarket.Odds)
            {
                // Under American odds -100 and +100 both mean even money, and stored -100 prices
                // are turned into 100 before any profile sees them.
                odd.Price = odd.Price.GetValueOrDefault() == -100 ? 100 : odd.Price;
            }
            return flattenedMarket;
        }

        /// <summary>
        /// ApplyLiveProfile is only called with a non-empty list, so First() finds a market, and
        /// the sport of the first market stands for the whole event.
        /// </summary>
        private void ApplyLiveProfile(List<FlattenedMarket> flattenedMarkets)
        {
            // Verifica se o sport está bloqueado
            if (_profiles.PlayerLiveProfile.BlockedSports.Split(',').ToList().Contains(flattenedMarkets.First().SportId.ToString()))
            {
                // Remove odds do Sport
                flattenedMarkets.ForEach(m => m.Odds = []);
            }
            else
            {
                // Return is reset for every live-listed profile, but only "HideLeague" profiles
                // change anything, by emptying the odds of the markets their predicate matches.
                foreach (var profile in _profiles.Profiles.Where(p => processTheseForLive.Contains(p.Action.Name)))
                {
                    profile.Return = 0;

                    if (profile.Action.Name == "HideLeague")
                    {
#pragma warning disable CS0618 // Type or member is obsolete
                        var filter = FlattenedMarket.AddOrGetWhere(profile.WherePredicate()); // Descobre os mercados a serem afetados e guarda em uma lista estatica
#pragma warning restore CS0618 // Type or member is obsolete
                        flattenedMarkets.Where(filter).ToList().ForEach(m => m.Odds = []);
                    }
                }
                // Processa Max Positivo e Negativo
                if (_profiles.PlayerLiveProfile.AcceptAtMaxOdds)
                {
                    // Example with MaxMLNegative -500 and MaxMLPositive 400: -800 becomes -500 and
                    // 600 becomes 400. A null price stays null, because comparisons with null are
                    // false.
                    flattenedMarkets.ForEach(m =>
                    {
                        foreach (var odd in m.Odds)
                        {
                            odd.Price = (odd.Price < _profiles.PlayerLiveProfile.MaxMLNegative) ? _profiles.PlayerLiveProfile.MaxMLNegative : odd.Price;
                            odd.Price = (odd.Price > _profiles.PlayerLiveProfile.MaxMLPositive) ? _profiles.PlayerLiveProfile.MaxMLPositive : odd.Price;
                        }
                    });
                }
                else
                {
                    flattenedMarkets.ForEach(m =>
                    {
                        // Without AcceptAtMaxOdds, out-of-range odds are removed instead of
                        // clamped, and null-priced odds are removed too, because the comparisons
                        // are false for them.
                        m.Odds = m.Odds.Where(o => o.Price >= _profiles.PlayerLiveProfile.MaxMLNegative && o.Price <= _profiles.PlayerLiveProfile.MaxMLPositive).ToList();
                    });
                }
            }
        }

        /// <summary>
        /// Rewrites the profile predicate text to take out the line-source and alt-line calls,
        /// turns the alt call into an IsAltFilterType, filters the markets with the rewritten text,
        /// then runs the action or the "RETURN" handling and marks the matched markets as excluded
        /// when Return is 1.
        /// </summary>
        private Response ApplyProfile(Profile profile, List<FlattenedMarket> flattenedMarkets)
        {
            IsAltFilterType isAltOddsFilter;
            if (!profile.HasAction())
            {
                return new Response()
                {
                    StatusCode = StatusCode.ActionUndefined,
                    Description = "Action Name is Empty or Null"
                };
            }
            var response = new Response();
            var actionName = profile.Action?.Name;
#pragma warning disable CS0618 // Type or member is obsolete
            string wherePredicate = profile.WherePredicate().Replace("m.UsesPinnacleLine()", "true");
#pragma warning restore CS0618 // Type or member is obsolete
            // The negated form is checked first because "!m.IsAlt()" contains "m.IsAlt()", and the
            // other order would read an ExceptAlt rule as OnlyAlt.
            if (wherePredicate.Contains("!m.IsAlt()"))
            {
                isAltOddsFilter = IsAltFilterType.ExceptAlt;
                wherePredicate = wherePredicate.Replace("!m.IsAlt()", "true");
            }
            else if (wherePredicate.Contains("m.IsAlt()"))
            {
                isAltOddsFilter = IsAltFilterType.OnlyAlt;
                wherePredicate = wherePredicate.Replace("m.IsAlt()", "true");
            }
            else
            {
                isAltOddsFilter = IsAltFilterType.All;
            }
            // Holds the Return value from before this call and passes it to InvokeAction. The next
            // line may set Return to 1, which only affects the exclusion at the end.
            bool excludeOddMatched = profile.Return == 1;
            profile.Return = actionName.ToUpper() == "RETURN" && isAltOddsFilter == IsAltFilterType.All ? 1 : profile.Return;
#pragma warning disable CS0618 // Type or member is obsolete
            var filter = FlattenedMarket.AddOrGetWhere(wherePredicate); // Descobre os mercados a serem afetados e guarda em uma lista estatica
#pragma warning restore CS0618 // Type or member is obsolete
            // markets is a lazy query, so Any and each ToList below run the filter again against
            // the current state of the markets, including changes the action has just made.
            var markets = flattenedMarkets.Where(filter);
            if (markets.Any())
            {
                if (actionName.ToUpper() != "RETURN")
                {
                    response = InvokeAction(
                                    markets,
                                    isAltOddsFilter,
                                    excludeOddMatched,
                                    actionName,
                                    profile.Action.Args
                                );
                }
                else if (isAltOddsFilter != IsAltFilterType.All)
                {
                    markets.ToList().ForEach(m =>
                    {
                        var indexes = m.Odds.Select(o => o.Index).Distinct().ToList();
                        // For ExceptAlt a "RETURN" rule excludes only index 0. For OnlyAlt it
                        // excludes every other index in the market, for example indexes {0,1,2}
                        // give [1,2].
                        m.OddsIndexExcludes = isAltOddsFilter != IsAltFilterType.OnlyAlt
                            ? [0]
                            : indexes.Where(i => i != 0).ToList();
                    });
                }
                if (response.StatusCode == StatusCode.OK)
                {
                    // Exclude is never cleared here: a market already excluded stays excluded, and
                    // others become excluded only when Return is 1.
                    markets.ToList().ForEach(m => m.Exclude = (!m.Exclude) ? profile.Return == 1 : m.Exclude);
                }
            }
            return response;
        }
        /// <summary>
        /// Calls the named MarketTransformations method once per market. The arguments are a
        /// MarketTransformationModel first, then the profile's string arguments in order, and last
        /// the shared Params for the actions that take it.
        /// </summary>
        public Response InvokeAction(IEnumerable<FlattenedMarket> markets, IsAltFilterType altFilter, bool excludeMatchingOdds, string methodName, string[] methodParams)
        {
            var response = new Response();
            foreach (var market in markets)
            {
                var paramObj = new List<object>() { new MarketTransformationModel { Market = market, AltFilter = altFilter } };
                paramObj.AddRange(methodParams);
                if (actionsTakingRuleParams.Contains(methodName))
                {
                    paramObj.Add(_params);
                }
                try
                {
                    // A failing market does not stop the loop. The response keeps the message of
                    // the last failure, and its odd indexes are not added to the exclusions.
                    MarketTransformations.CallMethod(methodName, paramObj);

                    // Excluí Odds aplicadas ao mercado, jogo a jogo
                    if (excludeMatchingOdds)
                    {
                        var oddsIndexToExclude = market.GetValidOddIndex(altFilter);
                        // Exclusions are added to the market's existing OddsIndexExcludes, so
                        // earlier entries remain and the list may repeat indexes from earlier
                        // profiles.
                        market.OddsIndexExcludes.AddRange(oddsIndexToExclude.Distinct());
                    }
                }
                catch (Exception ex)
                {
                    response.StatusCode = StatusCode.UndefinedError;
                    response.Description = ex.Message;
                }
            }
            return response;
        }

        public string ValidActionMethods()
        {
            // Type.GetMethods returns all public methods, including those inherited from object,
            // so names such as "ToString" also pass this check. Names are compared without regard
            // to case.
            var methods = typeof(MarketTransformations).GetMethods().Select(m => m.Name.ToUpper());
            var profileNameInvalid = _profiles.Profiles.FirstOrDefault(p =>
                !methods.Contains(p.Action.Name.ToUpper()) && p.Action.Name.ToUpper() is not ("NOACTION" or "RETURN")
            )?.Action.Name;
            // Only the first profile with an unknown action name is reported, and an empty string
            // means none was found.
            return (profileNameInvalid ?? "").ToUpper();
        }

        /// <summary>
        /// Uses System.Linq.Dynamic.Core to apply the predicate text to the event's markets, so
        /// predicate text that cannot be parsed throws instead of returning an empty list.
        /// </summary>
        public List<Market> GetMarkets(EventModel thisEvent, string predicate)
        {
            return
            thisEvent.Markets
            .AsQueryable()
            .Where(predicate)
            .ToList();
        }

        #endregion private Methods
    }
}

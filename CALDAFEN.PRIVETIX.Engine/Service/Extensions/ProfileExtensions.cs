/*
 * Turns a Profile into a Dynamic LINQ lambda string over a FlattenedMarket named m, joining its
 * market kinds, providers and predicate with the hide-league and exclude flags.
 */
using System.Linq;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PRIVETIX.Engine.Service.Extensions;
public static class ProfileExtensions
{
    public static string WherePredicate(this Profile profile)
    {
        string wherePredicate = string.IsNullOrEmpty(profile.Predicate) ? "true" : profile.Predicate;
        // Folds ApplyTo left to right, putting one test per entry in front of a chain that ends in
        // false; AllMarkets resets the chain to false, so only entries after it count. [Totals,
        // TeamsTotals] gives "m.IsTeamTotal() || m.IsTotal() || false".
        string applyToPredicate = profile.ApplyTo.Aggregate(
            "false",
            (current, applyType) => applyType switch
            {
                ApplyToType.AllMarkets => "false",
                ApplyToType.TeamsTotals => $"m.IsTeamTotal() || { current }",
                ApplyToType.Totals => $"m.IsTotal() || {current}",
                ApplyToType.MultiWay => $"m.IsThisMarketType({(int)MarketType.MultiWayHeadToHead}) || {current}",
                _ => $"m.IsThisMarketType({((int)applyType)}) || {current}",
            });

        // A chain still at "false" means no market-kind limit, so the predicate is used alone.
        if (applyToPredicate != "false")
        {
            wherePredicate = $"({applyToPredicate}) && ({wherePredicate})";
        }

        if (profile.Providers.Length > 0)
        {
            // Providers [5050, 5023] give "m.IsThisProviderKey(5050, 5023) && (...)".
            wherePredicate = $"m.IsThisProviderKey({(string.Join(", ", profile.Providers))}) && ({wherePredicate})";
        }

        // Team-total or Rebates profiles skip the !m.Exclude test, but every result still requires
        // !m.ExcludebyHideLeague.
        string excludeByRule = profile.ApplyTo.Contains(ApplyToType.TeamsTotals) || profile.Action.Name == "Rebates" ? string.Empty : "!m.Exclude &&";
        return $"m => !m.ExcludebyHideLeague && {excludeByRule} ({wherePredicate})";
    }
}

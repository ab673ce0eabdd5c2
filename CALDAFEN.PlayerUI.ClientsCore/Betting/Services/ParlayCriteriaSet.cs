/*
 * Combines all registered parlay criteria into one pairwise check and collects the errors from
 * every criterion.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class ParlayCriteriaSet : IParlayCriteriaSet
{
    private readonly IEnumerable<IParlayCriteria> _criteria;

    public ParlayCriteriaSet(IEnumerable<IParlayCriteria> criteria)
    {
        _criteria = criteria;
    }

    public ValueResult<bool, string> ApplyCriteria(Odd odd1, Odd odd2)
    {
        List<string> errors = [];
        // Every criterion runs even after one fails, so Errors lists all reasons; Value is true
        // only when none reported an error.
        foreach (var criteria in _criteria)
        {
            var result = criteria.CanParlay(odd1, odd2);
            errors.AddRange(result.Errors);
        }

        return new ValueResult<bool, string>
        {
            Value = errors.Count == 0,
            Errors = errors
        };
    }
}

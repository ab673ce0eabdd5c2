/*
 * Builds copies of the event model records with their back-references cut, so the copies have no
 * odd → market → fixture → event cycles or event → market → odd cycles before serialization. Both
 * methods use non-destructive with expressions, so the originals are unchanged, but untouched
 * nested members are shared with the copies.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Helpers;

public static class ModelHelpers
{
    /// <summary>
    /// Removes unnecessary odd, fixture, event references from odd object to be serialized.
    /// </summary>
    public static Odd RemoveOddRedundancyReferences(this Odd odd)
    {
        // A missing market, fixture or event is replaced by a new default instance, so the result
        // always has the full chain.
        return odd with
        {
            Market = (odd.Market ?? new()) with
            {
                Odds = null,
                Fixture = (odd.Market?.Fixture ?? new()) with
                {
                    Markets = null,
                    Event = (odd.Market?.Fixture?.Event ?? new()) with
                    {
                        Fixtures = null,
                        Markets = null
                    }
                }
            }
        };
    }

    public static Event RemoveRedundancyReferences(this Event @event)
    {
        return @event with
        {
            Fixtures = @event.Fixtures?.Select(f => f with { Markets = new() }).ToList(),
            Markets = @event.Markets?.Select(m => m with
            {
                Odds = m.Odds?.Select(o => o with
                {
                    Market = null
                }).ToList(),

                Fixture = null
            }).ToList()
        };
    }
}

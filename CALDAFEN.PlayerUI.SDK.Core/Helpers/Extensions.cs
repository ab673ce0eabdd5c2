/*
 * Tests whether each market of an event is live or has a non-empty DSpId on every odd.
 */
using System.Linq;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Helpers;

internal static class Extensions
{
  public static bool HasDgsSportId(this Event @event)
  {
    // Null Markets gives false, markets with no matching fixture are skipped, and an empty join
    // gives true.
    return @event.Markets?.Join(
      @event.Fixtures ?? new List<Fixture>(),
      market => market.FixtureId,
      fixture => fixture.Id,
      (market, fixture) => new { market.Odds, fixture.IsLive })
    .All(market => market.IsLive || (market.Odds?.All(odd => !string.IsNullOrEmpty(odd.DSpId)) ?? false)) ?? false;
  }
}

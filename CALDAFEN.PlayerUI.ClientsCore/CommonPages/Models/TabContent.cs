using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.FixturesComponents.Components.Base;

namespace CALDAFEN.PlayerUI.ClientsCore.CommonPages.Models;

/// <summary>
/// The fixtures of one tab of a page, by league.
/// </summary>
public record TabContent(string TabId, FixtureDisplayOptions DisplayOption, Dictionary<League, List<Fixture>> LeagueValues);

/*
 * Which fixture headers to show; All is the only value.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.FixturesComponents.Components.Base;

public enum ShowFixtureHeaderOptions
{
    All
}

/*
 * How the fixtures of a tab are laid out: as a grid or as a table.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.FixturesComponents.Components.Base;

public enum FixtureDisplayOptions
{
    GridView,
    Table
}

/*
 * Whether a navigation link opens in the same tab or in a new one.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Enums;

public enum LinkTarget
{
    SameTab,
    NewTab
}

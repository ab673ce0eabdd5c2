/*
 * Three groups of navigation entries, each starting as an empty array rather than null.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public record NavigationDefinitions
{
    public NavigationItem[] Popular { get; set; } = Array.Empty<NavigationItem>();

    public NavigationItem[] Sports { get; set; } = Array.Empty<NavigationItem>();

    public NavigationItem[] Live { get; set; } = Array.Empty<NavigationItem>();
}

/// <summary>
/// Name and Slug are required, so every initializer must set both; Amount stays 0 if omitted.
/// </summary>
public record NavigationItem
{
    public required String Name { get; set; }

    public required String Slug { get; set; }

    public Int32 Amount { get; set; }
}

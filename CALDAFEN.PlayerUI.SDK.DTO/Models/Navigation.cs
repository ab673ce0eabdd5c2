namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record NavigationItem
{
    public required string Name { get; set; }

    public required string Slug { get; set; }

    public int Amount { get; set; }
}

public record NavigationResponse
{
    public NavigationItem[] Popular { get; set; }

    public NavigationItem[] Sports { get; set; }

    public NavigationItem[] Live { get; set; }

    public NavigationResponse()
    {
        // Explicitly setting these to zero-length to avoid
        // checking for null and expecting downstream issues
        // to guard the code. It's more fail-safe this way!
        Popular = [];
        // Each array starts empty, so a response that omits a section still enumerates as zero
        // items.
        Sports = [];
        Live = [];
    }
}

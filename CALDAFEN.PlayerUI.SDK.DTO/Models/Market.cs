using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record Market
{
    public ulong Id { get; set; }

    public ulong FixtureId { get; set; }

    /// <summary>
    /// Present but for details not yet known.
    /// </summary>
    public ushort ProviderKey { get; set; }

    /// <summary>
    /// Index number corresponding to each period in the event
    /// used to break down the market further.
    /// </summary>
    public ushort? PeriodNumber { get; set; }

    public MarketType Type { get; set; }

    public MarketStatus Status { get; set; }

    /// <summary>
    /// Null when the market has no cutoff time.
    /// </summary>
    public DateTime? Cutoff { get; set; }

    /// <summary>
    /// May be null; check before testing any odd with IsOpen or IsValid.
    /// </summary>
    public ICollection<Odd>? Odds { get; set; }
}

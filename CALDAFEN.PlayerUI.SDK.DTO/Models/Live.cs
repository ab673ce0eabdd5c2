using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record Live
{
    /// <summary>
    /// Period number the event is currently in.
    /// </summary>
    public byte CurrentPeriod { get; set; }

    /// <summary>
    /// Adjusted time for the event if the current period
    /// is in progress. Otherwise, it is not present.
    /// </summary>
    public TimeOnly? Time { get; set; }

    /// <summary>
    /// List of statistics pertaining to the event for
    /// each corresponding participant and period.
    /// </summary>
    public ICollection<Statistic>? Statistics { get; set; }
}

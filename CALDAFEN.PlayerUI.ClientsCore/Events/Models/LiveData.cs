/*
 * Live state of an event: current period number, optional clock time and optional statistics.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public record LiveData
{
    public Byte CurrentPeriod { get; set; }

    public TimeOnly? Time { get; set; }

    public List<LiveStatistic>? Statistics { get; set; }
}

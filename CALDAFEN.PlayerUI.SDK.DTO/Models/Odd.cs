using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record Odd
{
    public ushort Index { get; set; }

    public ulong? ContestantId { get; set; }

    public decimal? Line { get; set; }

    public int? Price { get; set; }

    public OddSide Side { get; set; }

    public OddStatus Status { get; set; }

    public string? DSpId { get; set; }

    public int? DGtId { get; set; }

    /// <summary>
    /// If the <see cref="Price"/> has been successfully read and
    /// if it is not null and is also <see cref="OddStatus.On"/>.
    /// </summary>
    /// <returns>True/False</returns>
    public bool IsOpen()
        => Price.HasValue && Status == OddStatus.On;

    /// <summary>
    /// If <see cref="Price"/> is greater or less than the
    /// acceptable -100/+100 threshold.
    /// </summary>
    /// <returns>True/False</returns>
    public bool IsValid()
        => Price is <= -100 or >= 100;
}

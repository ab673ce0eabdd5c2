/*
 * Describes a numbered period with a status and optional date.
 */
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record Period()
{
	public ushort Number { get; set; }
	/// <summary>
	/// Defaults to "UNDEFINED" when unassigned, yet may still be set to null.
	/// </summary>
	public string? Name { get; set; } = "UNDEFINED";
	public DateTime? Date { get; set; }
	public PeriodStatus Status { get; set; }
}

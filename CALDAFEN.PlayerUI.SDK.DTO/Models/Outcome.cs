/*
 * Pairs a contestant ID with an OutcomeType and an optional Score.
 */
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public class Outcome
{
	public ulong ContestantId { get; set; }
	public OutcomeType Type { get; set; }
	public ushort? Score { get; set; }
}

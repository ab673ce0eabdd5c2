/*
 * Records one contestant's outcome type and optional score.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public class Outcome
{
    public ulong ContestantId { get; set; }
    public OutcomeType Type { get; set; }
    public ushort? Score { get; set; }
}

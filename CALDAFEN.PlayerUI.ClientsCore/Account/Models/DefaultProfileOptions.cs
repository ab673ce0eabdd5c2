using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// Line profile, wager types and stake limits offered to a visitor who has not signed in.
/// </summary>
public record DefaultProfileOptions
{
    public required UserProfile Profile { get; set; }

    public required BetType[] WagersTypes { get; set; }

    public decimal MinWager { get; set; } = 0;

    public decimal MaxWager { get; set; } = 150000;
}

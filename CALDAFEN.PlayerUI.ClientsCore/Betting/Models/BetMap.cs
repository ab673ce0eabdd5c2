namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

/// <summary>
/// A bet type of the player and the key its open bets are shown under.
/// </summary>
public record BetMap(int IdBetTypeMaster, string GameTypeKey);

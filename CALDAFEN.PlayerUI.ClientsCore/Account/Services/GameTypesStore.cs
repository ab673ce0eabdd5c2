/*
 * Keeps the game type limits in memory and filters them by sport id, game type or both through
 * indexers; SetGameTypes replaces the array and raises GameTypesChanged.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services;
public class GameTypesStore : IGameTypesStore
{
    public event EventHandler GameTypesChanged = delegate { };

    /// <summary>
    /// Stored sport ids are trimmed before comparing but the argument is not, so a padded sportId
    /// matches nothing; before any SetGameTypes call every indexer returns an empty array.
    /// </summary>
    public GameTypeLimits[] this[string sportId] =>
        GameTypes?.Where(gt => gt.IdSport.Trim() == sportId).ToArray() ?? [];

    public GameTypeLimits[] this[int gameType] =>
        GameTypes?.Where(gt => gt.IdGameType == gameType).ToArray() ?? [];

    public GameTypeLimits[] this[string sportId, int gameType] =>
        GameTypes?.Where(gt => gt.IdSport.Trim() == sportId && gt.IdGameType == gameType).ToArray() ?? [];


    public GameTypeLimits[] GameTypes { get; private set; }


    public bool HasValue() => GameTypes != null;


    public void SetGameTypes(GameTypeLimits[] gameTypes)
    {
        // A null argument becomes an empty array, so HasValue reports true after any call, even
        // SetGameTypes(null).
        GameTypes = gameTypes ?? [];
        GameTypesChanged(this, EventArgs.Empty);
    }
}

using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
/// <summary>
/// Holds GameTypeLimits filtered by sport id, game type or both; every indexer returns an empty
/// array, not null, when nothing is loaded.
/// </summary>
public interface IGameTypesStore {
    /// <summary>
    /// Can be null; HasValue reports whether it is set. Check it before reading this directly. The
    /// indexers already handle null.
    /// </summary>
    GameTypeLimits[] GameTypes { get; }

    /// <summary>
    /// Gets array of limits for the specified criteria
    /// </summary>
    /// <param name="sportId">Cadena que representa el identificador del deporte</param>
    /// <param name="gameType">Entero que representa el valor de GameType con el que debe hacerse el match</param>
    /// <returns>Arreglo esperado de límites con sport Id  <c>sportId</c> y de tipo <c>gameType</c> o
    /// vacío en caso de que el tipo de dato esté nulo</returns>
    public GameTypeLimits[] this[string sportId, int gameType] { get; }

    /// <summary>
    /// Actualiza la colección de objetos de tipo GameTypeLimits con la colección suministrada
    /// </summary>
    /// <param name="gameTypes">Lista a dar como nuevo valor de la propiedad</param>
    public void SetGameTypes(GameTypeLimits[] gameTypes);

    /// <summary>
    /// Handlers that keep indexer results should query again when this fires, since every indexer
    /// filters GameTypes.
    /// </summary>
    event EventHandler GameTypesChanged;

    /// <summary>
    /// Verifica que la fuente de datos para los objetos de tipo GameTypeLimits 
    /// no esté vacía 
    /// </summary>
    /// <returns><c>true</c> si la propieda GameTypes contiene un valor distinto a null; caso contrario, <c>false</c>
    /// </returns>
    bool HasValue();
    /// <summary>
    /// Obtiene los tipos de apuesta que coincidan con el sport id indicado
    /// </summary>
    /// <param name="sportId">ID del deporte por el que se filtrarán los resultados</param>
    /// <returns>Tipos de apuesta filtrados por sport id <c>sportId</c> o dato vacío en caso de que 
    /// tipo de dato esté nulo</returns>
    GameTypeLimits[] this[string sportId] { get; }
    /// <summary>
    /// Get GameTypeLimits of a GameType
    /// </summary>
    /// <param name="gameType">Entero que representa el valor de GameType con el que debe hacerse el match</param>
    /// <returns>Limits with <c>gameType</c> o dato vacío en caso de que 
    /// tipo de dato esté nulo</returns>
    GameTypeLimits[] this[int gameType] { get; }
}

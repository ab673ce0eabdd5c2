using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
/// <summary>
/// Holds BetType rows, the wager range, rounding flags and the live profile; indexers return empty
/// arrays, not null, when WagerTypes is unset.
/// </summary>
public interface IWagerTypesStore {
    BetType[] WagerTypes { get; }

    /// <summary>
    /// Gets array of BetTypes of a SportId and WagerType
    /// </summary>
    /// <param name="sportId">Cadena que representa el identificador del deporte</param>
    /// <param name="wagerType">Enumerado que representa el campo WagerType en BetType</param>
    /// <returns>Arreglo esperado de BetTypes con sport Id  <c>sportId</c> y de tipo <c>wagerType</c> o
    /// vacío en caso de que el tipo de dato esté nulo</returns>
    BetType[] this[string sportId, CWagerType wagerType] { get; }

    /// <summary>
    /// Minimum accepted wager
    /// </summary>
    decimal MinWager { get; }
    /// <summary>
    /// Maximum accepted wager
    /// </summary>
    decimal MaxWager { get; }

    /// <summary>
    /// Actualiza la colección de objetos de tipo BetType con la colección suministrada
    /// </summary>
    /// <param name="wagerTypes">Lista a dar como nuevo valor de la propiedad</param>
    public void SetWagerTypes(BetType[] wagerTypes);

    /// <summary>
    /// Handlers that keep indexer results should query again when this fires, since every indexer
    /// filters WagerTypes.
    /// </summary>
    event EventHandler WagerTypesChanged;

    /// <summary>
    /// Verifica que la fuente de datos para los objetos de tipo BetType 
    /// no esté vacía 
    /// </summary>
    /// <returns><c>true</c> si la propieda WagerTypes contiene un valor distinto a null; caso contrario, <c>false</c>
    /// </returns>
    bool HasValue();

    /// <summary>
    /// Set accepted range for wagers
    /// </summary>
    /// <param name="min">Minimum accepted wager</param>
    /// <param name="max">Maximum accepted wager</param>
    void SetWagerRangeValue(decimal min, decimal max);
    /// <summary>
    /// Obtiene los tipos de apuesta que coincidan con el sport id indicado
    /// </summary>
    /// <param name="sportId">ID del deporte por el que se filtrarán los resultados</param>
    /// <returns>Tipos de apuesta filtrados por sport id <c>sportId</c> o dato vacío en caso de que 
    /// tipo de dato esté nulo</returns>
    BetType[] this[string sportId] { get; }

    /// <summary>
    /// Obtiene los tipos de apuesta que tengan el WagerType indicado
    /// </summary>
    /// <param name="wagerType">WagerType</param>
    /// <returns>Tipos de apuesta filtrados por <c>wagerType</c> o dato vacío en caso de que 
    /// tipo de dato esté nulo</returns>
    BetType[] this[CWagerType wagerType] { get; }
    int GetWagerTypeIdForBet(Bet bet);

    /// <summary>
    /// UseDecimals and RoundType are read-only here and change only through their Set methods.
    /// </summary>
    bool UseDecimals { get; }
    /// <summary>
    /// A bool, so only two rounding modes can be chosen.
    /// </summary>
    bool RoundType { get; }

    void SetUseDecimals(bool useDecimals);
    void SetRoundType(bool roundType);
    /// <summary>
    /// Returns the open spots allowed for a parlay with legCount legs.
    /// </summary>
    int GetOpenSpotsForLegCount(int legCount);
    /// <summary>
    /// Upper bound on parlay legs; IParlayBuilder exposes a method with the same name.
    /// </summary>
    int GetMaxParlayLegsValue();
    /// <summary>
    /// Read-only here; replace it through SetPlayerLiveProfile.
    /// </summary>
    PlayerLiveProfile PlayerLiveProfile { get; }
    void SetPlayerLiveProfile(PlayerLiveProfile playerLiveProfile);
}

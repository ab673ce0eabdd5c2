using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Extensions {
    /// <summary>
    /// Métodos auxiliares para instancias de PlayerMetadata
    /// </summary>
    public static class MetadataExtensions {
        #region Methods
        /// <summary>
        /// Obtiene los tipos de apuesta de la fuente de datos cargada
        /// </summary>
        /// <param name="metadata">Instancia de PlayerMetadata de donde se obtendrán los tipos de apuesta</param>
        /// <param name="seldavexSportId">Identificador del deportre por el que se filtrarán los tipos de apuesta</param>
        /// <returns>Lista esperando los tipos de apuesta del deporte indicado o 
        /// lista vacía en caso de el tipo de dato sea nulo</returns>
        public static List<BetType> GetBetTypes(this PlayerMetadata metadata, string seldavexSportId) => metadata.BetType.Where(
                                                                                                        type => type.SportId == seldavexSportId)
                                                                                                    .ToList();
        /// <summary>
        /// Obtiene los tipos de apuesta de la fuente de datos cargada
        /// </summary>
        /// <param name="metadata">Instancia de PlayerMetadata de donde se obtendrán los tipos de apuesta</param>
        /// <param name="wagerType">A suministrar</param>
        /// <returns>Lista esperando los tipos de apuesta del tipo indicado o 
        /// lista vacía en caso de el tipo de dato sea nulo</returns>
        public static List<BetType> GetBetTypes(this PlayerMetadata metadata, CWagerType wagerType) => metadata.BetType.Where(
                                                                                                     type => type.WagerTypes == wagerType)
                                                                                                     .ToList();
        /// <summary>
        /// Obtiene los tipos de apuesta de la fuente de datos cargada
        /// </summary>
        /// <param name="metadata">Instancia de PlayerMetadata de donde se obtendrán los tipos de apuesta</param>
        /// <param name="seldavexSportId">Identificador del deportre por el que se filtrarán los tipos de apuesta</param>
        /// <param name="wagerType">A suministrar</param>
        /// <returns>Lista esperando los tipos de apuesta del tipo del deporte de wager type indicado o 
        /// lista vacía en caso de el tipo de dato sea nulo</returns>
        public static List<BetType> GetBetTypes(this PlayerMetadata metadata, string seldavexSportId, CWagerType wagerType) => metadata.BetType.Where(
                                                                                                                            type => type.SportId == seldavexSportId && type.WagerTypes == wagerType)
                                                                                                                            .ToList();
        #endregion Methods
    }
}

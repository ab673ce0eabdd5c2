/*
 * Checks a pair of odds against parlay criteria, returning ValueResult of bool or string.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IParlayCriteriaSet {
    ValueResult<bool, string> ApplyCriteria(Odd odd1, Odd odd2);

}

/*
 * One rule deciding whether two odds can share a parlay, returning ValueResult of bool or string.
 */
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IParlayCriteria {
    ValueResult<bool, string> CanParlay(Odd odd1, Odd odd2);

}

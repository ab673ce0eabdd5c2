/*
 * Rejects a pair when either odd sits on a proposition fixture, as judged by IsPropFixture; an odd
 * with no market or fixture does not count as a proposition.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;

public class NotPropositionsParlayCriteria : IParlayCriteria
{
    public ValueResult<bool, string> CanParlay(Odd odd1, Odd odd2) =>
        odd1.Market?.Fixture?.IsPropFixture() == true ||
        odd2.Market?.Fixture?.IsPropFixture() == true
            ? new ValueResult<bool, string> { Value = false, Errors = ["NotPropositionsParlay"] }
            : true;
}

/*
 * Hands the base valid-bets provider the injected betslip service's bet list as its source, and
 * returns the base class's _validBets list as is, without further filtering.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class FillOpenValidBetsProvider(IBetslipFillOpenService betManagementService, IOddMovementService oddMovementService)
    : ValidBetsProviderBase<IBetslipFillOpenService>(betManagementService, oddMovementService)
{
    private protected override List<Bet> AcquireValidBets() => _betManagementService.Bets;

    public override List<Bet> GetValidBets() => _validBets;
}

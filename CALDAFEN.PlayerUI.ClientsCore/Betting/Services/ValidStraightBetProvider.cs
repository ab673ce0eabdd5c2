/*
 * Straight-bet valid-bets provider that applies the base filtering unchanged, with no limit on how
 * many bets.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class ValidStraightBetProvider(IBetslipStraightService straightService, IOddMovementService oddMovementService)
    : ValidBetsProviderBase<IBetslipStraightService>(straightService, oddMovementService);

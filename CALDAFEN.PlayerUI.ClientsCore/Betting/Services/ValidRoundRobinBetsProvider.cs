/*
 * Round-robin valid-bets provider that uses the base filtering unchanged, with no count limits on
 * the valid bets.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class ValidRoundRobinBetsProvider(IRoundRobinService roundRobinService, IOddMovementService oddMovementService)
    : ValidBetsProviderBase<IRoundRobinService>(roundRobinService, oddMovementService);

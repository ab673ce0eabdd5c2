/*
 * Teaser valid-bets provider that keeps the base class's filtering with no count limit.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class ValidTeaserProvider(
    ITeaserService betService,
    IOddMovementService oddMovementService
) : ValidBetsProviderBase<ITeaserService>(betService, oddMovementService);

/*
 * Valid-bets provider for if-bets that offers the valid bets only when they number from two to
 * MaxNumberOfStraights, and offers none otherwise.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class ValidIfBetProvider(
    IIfBetService ifBetService,
    IOddMovementService oddMovementService
) : ValidBetsProviderBase<IIfBetService>(ifBetService, oddMovementService)
{
    private readonly IIfBetService _ifBetService = ifBetService;

    private protected override List<Bet> AcquireValidBets()
    {
        // A null maximum becomes 0, which rejects every group, and 3 valid bets with a maximum of
        // 2 also give none.
        var ifBetGroupSize = _ifBetService.MaxNumberOfStraights ?? 0;
        var validBets = _betManagementService.Bets.Where(IsBetValid).ToList();

        return validBets.Count < 2 || validBets.Count > ifBetGroupSize ? [] : validBets;
    }
}

/*
 * Valid-bets provider for reverse bets that offers the slip's valid bets only when their count is
 * between two and MaxNumberOfStraights inclusive, and an empty list otherwise.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class ValidReverseProvider(IReverseService reverseService, IOddMovementService oddMovementService)
    : ValidBetsProviderBase<IReverseService>(reverseService, oddMovementService)
{
    private readonly IReverseService _reverseService = reverseService;

    private protected override List<Bet> AcquireValidBets()
    {
        var reverseGroupSize = _reverseService.MaxNumberOfStraights ?? 0;
        var validBets = _betManagementService.Bets.Where(IsBetValid).ToList();

        // With a maximum of 4, two to four valid bets pass, while one or five give none.
        return validBets.Count < 2 || validBets.Count > reverseGroupSize ? [] : validBets;
    }
}

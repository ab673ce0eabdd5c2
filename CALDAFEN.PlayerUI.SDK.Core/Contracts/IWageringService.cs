/*
 * Contract for placing a player's bet, generic over the bet request model. It returns a
 * WageringRequestResult and takes no cancellation token.
 */
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.Core.Contracts
{
    public interface IWageringService<TBetModel>
    {
        Task<WageringRequestResult> PlaceBetAsync(int playerId, TBetModel betRequest);
    }
}

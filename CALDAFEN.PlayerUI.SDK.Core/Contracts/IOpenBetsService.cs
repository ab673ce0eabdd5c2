/*
 * Contract for fetching a user's open bets as one result of a caller-chosen reference type T.
 */
using System.Threading;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Contracts
{
    public interface IOpenBetsService<T> where T : class
    {
        Task<T> GetAsync(int userId, CancellationToken cancellationToken = default);
    }
}

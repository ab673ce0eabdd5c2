/*
 * Contract that returns a player's balance as a reference type T chosen by the implementer.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CALDAFEN.PlayerUI.SDK.Core.Contracts
{
    public interface IPlayerBalanceService<T> where T : class
    {
        Task<T> GetBalanceAsync(int playerId, CancellationToken cancellationToken = default);
    }
}

/*
 * Supplies a hub access token provider whose token task always completes with null.
 */
namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    public class EmptyHubAccessTokenProvider : Contracts.IHubAccessTokenProvider
    {
        public Task<string?> GetAccessTokenAsync() => Task.FromResult((string?)null);
    }
}

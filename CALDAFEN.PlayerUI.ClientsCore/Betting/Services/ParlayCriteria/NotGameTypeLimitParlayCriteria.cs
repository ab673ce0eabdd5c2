/*
 * Rejects a pair of odds when either belongs to a game type whose Parlays limit is zero, and
 * CanParlay adds the NotGameTypeLimitParlay error key.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;

public class NotGameTypeLimitParlayCriteria(IUserService userService, IGameTypesStore gameTypesStore)
    : IParlayCriteria
{
    private readonly IUserService _userService = userService;
    private readonly IGameTypesStore _gameTypesStore = gameTypesStore;

    /// <summary>
    /// Unauthenticated users, or a missing service, are never limited.
    /// </summary>
    public bool IsLimited(Events.Models.Odd odd) =>
        _userService is not null && _gameTypesStore is not null && _userService.IsAuthenticated &&
        _gameTypesStore[odd.DSpId, odd.DGtId ?? -1].FirstOrDefault()?.Parlays == 0m;

    public ValueResult<bool, string> CanParlay(Events.Models.Odd odd1, Events.Models.Odd odd2)
    {
        var result = new ValueResult<bool, string> { Value = !IsLimited(odd1) && !IsLimited(odd2) };

        if (!result)
        {
            result.Errors.Add("NotGameTypeLimitParlay");
        }

        return result;
    }
}

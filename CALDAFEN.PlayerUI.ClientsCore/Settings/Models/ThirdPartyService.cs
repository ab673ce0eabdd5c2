using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

/// <summary>
/// A partner service shown under /services/{Identifier}.
/// </summary>
public class ThirdPartyService
{
    public required string Identifier { get; init; }
    public required string Label { get; init; }
    public bool Highlight { get; init; }

    /// <summary>
    /// Signs the player in to the service: its URL, null, or the literal "Permission error".
    /// </summary>
    public required Func<IThirdPartyService, IUserService, IAppSettingsService, Task<string>> ServiceAccessorInvoker { get; init; }
}

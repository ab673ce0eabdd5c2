/*
 * Runs after logout. After each render it reads the session-timeout flag from secure storage,
 * shows an error toast if the flag is set, and then navigates home. Scrolling happens only on the
 * first render, but the flag check and the navigation run on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MudBlazor;
using CALDAFEN.PlayerUI.ClientsCore.DialogComponents.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

[Route("/post-logout")]
public partial class PostLogout : ComponentBase
{
    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private IScrollManager ScrollManager { get; set; }

    [Inject]
    private ISecureStorageService StorageService { get; set; }

    [Inject]
    private IDialogManager DialogManager { get; set; }

    [Inject]
    private ILogger<PostLogout> Logger { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await ScrollManager.ScrollToTopAsync(null);
        }

        // Any failure while reading the flag or showing the toast is logged here and does not stop
        // the navigation below.
        try
        {
            var showErrorDialog = await StorageService.PopValueAsync<bool>(Constants.SESSION_TIMEOUT_STORAGEKEY);

            if (showErrorDialog)
            {
                await DialogManager.ShowErrorToast(
                                "Session timed out", "Your session is over, you must log in again to continue wagering.");
            }
        }
        catch (Exception e)
        {
            Logger?.LogError("Error while trying to logout from third-party services. Error message: {errorMessage}", e.Message);
        }

        // Navigation happens whether or not the flag check failed, and forceLoad false keeps it a
        // client-side route change.
        Navigation?.NavigateTo(uri: "/", forceLoad: false, replace: false);
    }
}

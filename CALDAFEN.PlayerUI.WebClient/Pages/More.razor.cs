/*
 * Builds the list of third-party service definitions from the feature settings when the page
 * initialises, and scrolls the page to the top once, after the first render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

[Route("/more")]
public partial class More : ComponentBase
{
    [Inject]
    private IScrollManager ScrollManager { get; set; }

    [Inject]
    private IAppSettingsService AppSettingsService { get; set; }

    /// <summary>
    /// Starts as an empty list, so markup that reads it before OnInitialized runs sees no entries
    /// rather than null.
    /// </summary>
    private List<ThirdPartyService> _thirdPartyDefinitions = new();

    protected override void OnInitialized()
    {
        _thirdPartyDefinitions = ThirdPartyServices.GetThirdPartiesDefinitions(
            AppSettingsService.FeaturesSettings.ThirdPartyServices);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Only the first render scrolls, and the null check skips scrolling when no scroll manager
        // was supplied.
        if (firstRender && ScrollManager != null)
        {
            await ScrollManager.ScrollToTopAsync(null);
        }
    }
}

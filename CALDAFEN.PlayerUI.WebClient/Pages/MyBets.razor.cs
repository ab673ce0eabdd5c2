/*
 * Holds the bets page's tab list and the selected tab. The active and settled tabs are always
 * present, and a lotto tab is added only when the DisplayLottoOpenBets feature setting is on.
 * TabChanged switches the tab and re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using CALDAFEN.PlayerUI.ClientsCore.AccountComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.MyBetsComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

[Route("/my-bets")]
public partial class MyBets : ComponentBase, IDisposable
{
    private string _currentTab = "active";
    /// <summary>
    /// Stays null until OnInitialized fills it.
    /// </summary>
    private Dictionary<string, string> _tabs;

    [Inject]
    private IAppSettingsService AppSettingsService { get; set; }

    [Inject]
    private IStringLocalizer<Messages> MessagesLocalizer { get; set; }

    protected override void OnInitialized()
    {
        _tabs = new Dictionary<string, string>
        {
            { "active", MessagesLocalizer[Messages.MyBets_Tabs_active] },
            { "settled", MessagesLocalizer[Messages.MyBets_Tabs_settled] },
        };

        if (AppSettingsService.FeaturesSettings.DisplayLottoOpenBets)
        {
            // Unlike the other two tabs, this label is fixed text and is not localised.
            _tabs.Add("lotto", "Lotto");
        }
    }

    public void TabChanged(string tabId)
    {
        // No check is made that tabId is a key of _tabs.
        _currentTab = tabId;
        StateHasChanged();
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}

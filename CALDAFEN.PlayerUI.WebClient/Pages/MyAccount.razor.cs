/*
 * Drives the account page by holding the selected tab and a map of tab ids to labels. The labels
 * are localised once at initialisation, and the page re-renders whenever the user service reports
 * a login status change. The handler is subscribed after the first render and removed in Dispose.
 * That pair must stay matched, or the service keeps a reference to a page that has been disposed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using MudBlazor;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.AccountComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

[Route("/account")]
public partial class MyAccount : ComponentBase, IDisposable
{
    [Inject]
    private IUserService UserService { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    /// <summary>
    /// Starts on the personal tab, and the value is meant to match one of the keys in _tabs.
    /// </summary>
    private string _currentTab = "personal";

    public List<BreadcrumbItem> breadcrumbItems = new List<BreadcrumbItem>
    {
        new BreadcrumbItem("My Account", href: "/account")
    };

    private Dictionary<string, string> _tabs = new Dictionary<string, string>
    {
        { "personal", "Personal Details" },
        { "security", "Password and Security" },
        { "preferences", "Preferences" }
    };

    protected override void OnInitialized()
    {
        var baseKey = "MyAccount_Tabs_";
        // Each label is replaced by the localised text whose key is the prefix plus the tab id, so
        // "security" looks up "MyAccount_Tabs_security", while the tab ids themselves stay
        // unchanged.
        _tabs = _tabs?.Select(tab => new KeyValuePair<string, string>(
            tab.Key,
            _messagesLocalizer[baseKey + tab.Key]))
                .ToDictionary(p => p.Key, p => p.Value)
                ?? new Dictionary<string, string>();
    }

    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender && UserService != null)
        {
            // Subscribing only on the first render keeps a single handler attached however often
            // the page re-renders.
            UserService.UserLogStatusChanged += UserService_UserLogStatusChanged;
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Only the first render scrolls, so later renders keep the player's view where it is.
        if (firstRender && JSRuntime != null)
        {
            await JSRuntime.InvokeVoidAsync("scrollToElement", "acct-ctr");
        }
    }

    private void UserService_UserLogStatusChanged(object sender, bool logStatus)
    {
        // Re-renders so that markup depending on login state is refreshed.
        StateHasChanged();
    }

    public void TabChanged(string tabId)
    {
        _currentTab = tabId;
        StateHasChanged();
    }

    public void Dispose()
    {
        // Detaches the handler added after the first render, guarded in case the service was never
        // injected.
        if (UserService is not null) UserService.UserLogStatusChanged -= UserService_UserLogStatusChanged;
        GC.SuppressFinalize(this);
    }
}

/*
 * Shows a third-party service, chosen by the route's service id, inside an iframe under a header
 * with home and more links. When parameters are set and authentication is not locked, it checks
 * the user is signed in, swaps the live betting id for the prime one when the regular one is
 * disabled, sends unknown or disabled ids home, then asks the service definition's accessor for
 * either a URL or a permission error. While the lock is held, the Unlocked handler (attached on
 * init, detached on Dispose) runs the same load later and re-renders. The framed URL's origin is
 * also derived for the iframe's allow attribute. Rendering then shows exactly one of: a spinner, a
 * not-logged-in message, a permission error, not found, or the iframe.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MudBlazor;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.AccountComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;
using CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Contracts;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

[Route("/services/{serviceId}")]
public class ThirdPartyServicesPage : ComponentBase, IDisposable
{
    /// <summary>
    /// Added with no value to each element this page renders, so styles scoped to this page match
    /// them.
    /// </summary>
    private const string ScopeAttribute = "b-hkcp09bk1n";
    /// <summary>
    /// Icon markup passed to MudIcon's Icon parameter; the next constant is used the same way.
    /// </summary>
    private const string HomeIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 5.69l5 4.5V18h-2v-6H9v6H7v-7.81l5-4.5M12 3L2 12h3v8h6v-6h2v6h6v-8h3L12 3z\"/>";
    private const string MoreIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 10c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm12 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm-6 0c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

    private string _title;
    private string _url;
    /// <summary>
    /// Cleared at the start of each load and set only when the accessor returns the permission
    /// error value.
    /// </summary>
    private bool _permissionError;
    /// <summary>
    /// Exact string the accessor returns in place of a URL when the user may not open the service.
    /// </summary>
    private const string _permissionErrorResponseValue = "Permission error";
    /// <summary>
    /// Scheme, host and non-default port of the framed URL, ending in a slash.
    /// </summary>
    private string _siteUrl;
    /// <summary>
    /// Starts true so the first render shows the spinner until a load finishes.
    /// </summary>
    private bool _loading = true;

    /// <summary>
    /// May be overwritten during loading with the prime live betting identifier.
    /// </summary>
    [Parameter] 
    public string ServiceId { get; set; }

    [Inject]
    private IAppSettingsService AppSettingsService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IThirdPartyService ThirdPartyService { get; set; }

    [Inject]
    private IUserService UserService { get; set; }

    [Inject]
    private IAuthenticationLock AuthenticationLock { get; set; }

    [Inject]
    private ILogger<ThirdPartyServicesPage> Logger { get; set; }

    [Inject]
    private IStringLocalizer<Messages> _messagesLocalizer { get; set; }

    protected override void OnInitialized()
    {
        // While authentication is locked, loading waits for this event, which then runs
        // OnParametersSetAsync's load.
        AuthenticationLock.Unlocked += ThirdPartyServicesPage_Unlocked;
    }

    /// <summary>
    /// Async void because it is an event handler, so its exceptions are not awaited by anyone.
    /// StateHasChanged is needed since the event is raised outside the render cycle. It loads as
    /// OnParametersSetAsync does, so the framed site's origin is worked out as well.
    /// </summary>
    private async void ThirdPartyServicesPage_Unlocked(object sender, EventArgs e)
    {
        await OnParametersSetAsync();

        StateHasChanged();
    }

    protected override async Task OnParametersSetAsync()
    {
        // While locked, no load runs and _loading keeps its value; the Unlocked handler repeats
        // this method later.
        if (!AuthenticationLock.IsLocked)
        {
            await LoadServiceAsync();
        }

        // Stays null until a load yields a URL, so the origin is only worked out once one exists.
        if (_url is not null)
        {
            // A relative or malformed URL throws here, and nothing in this method catches it.
            var uri = new Uri(_url);
            _siteUrl = $"{uri.Scheme}://{uri.Host}";
            if (uri.Port != 80 && uri.Port != 443)
                _siteUrl = $"{_siteUrl}:{uri.Port}";

            _siteUrl = $"{_siteUrl}/";
        }
    }
    private async Task LoadServiceAsync()
    {
        // Clears any permission error left from a previous load before this one decides afresh.
        _permissionError = false;

        //If it is a 3rd party service and the user is not auth, we show not logged error.
        if (!UserService.IsAuthenticated)
        {
            // Ending loading lets the render reach the not-logged-in branch instead of the
            // spinner.
            _loading = false;
            return;
        }

        //Falls back to the prime live betting service when the regular one is not enabled.
            if (ServiceId is not null 
                && ServiceId == ThirdPartyServices.LiveBetting.Identifier 
                && !AppSettingsService.FeaturesSettings.ThirdPartyServices.Contains(ServiceId))
            {
                // The substituted id is then checked against the enabled list like any other.
                ServiceId = ThirdPartyServices.LiveBettingPrime.Identifier;
            }

        // A redirect home without forcing a reload; _loading is left untouched here.
        if (ServiceId is null || !AppSettingsService.FeaturesSettings.ThirdPartyServices.Contains(ServiceId))
        {
            NavigationManager.NavigateTo("/", false);
            return;
        }

        try
        {
            _loading = true;

            // First throws when no definition matches, which the catch below turns into a log
            // entry and a redirect.
            var service = ThirdPartyServices.GetThirdPartiesDefinitions(ServiceId).First();
            
            _title = service.Label;

            // The accessor gets the three services and returns either the permission error value
            // or the URL to frame.
            if (await service.ServiceAccessorInvoker(ThirdPartyService, UserService, AppSettingsService) == _permissionErrorResponseValue)
            {
                _permissionError = true;
            }
            else
            {
                // In the other case, the accessor's result from this call becomes the frame URL.
                _url = await service.ServiceAccessorInvoker(ThirdPartyService, UserService, AppSettingsService);
            }
            // Only reached when no exception occurred; on failure the page navigates away instead.
            _loading = false;
        }
        catch (Exception ex)
        {
            // Only the exception message is logged, together with the service id.
            Logger.LogError("Error while trying to load the third party service: {thirdParty}. Error message: {errorMessage}", ServiceId, ex.Message);
            NavigationManager.NavigateTo("/", false);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diffing can match the same frames
        // between renders.
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, ScopeAttribute);

        builder.OpenElement(2, "a");
        builder.AddAttribute(3, "href", "/");
        builder.AddAttribute(4, ScopeAttribute);
        builder.OpenComponent<MudIcon>(5);
        builder.AddComponentParameter(6, "Icon", HomeIcon);
        builder.CloseComponent();
        builder.AddContent(7, " ");
        // The localized value is cast to string so plain text content is added.
        builder.AddContent(8, (string)_messagesLocalizer[Messages.ThirdPartyPage_GoHome]);
        builder.CloseElement();

        builder.AddMarkupContent(9, "\n    ");
        builder.OpenElement(10, "h3");
        builder.AddAttribute(11, ScopeAttribute);
        builder.AddContent(12, _title);
        builder.CloseElement();

        builder.AddMarkupContent(13, "\n    ");
        builder.OpenElement(14, "a");
        builder.AddAttribute(15, "href", "/more");
        builder.AddAttribute(16, ScopeAttribute);
        builder.OpenComponent<MudIcon>(17);
        builder.AddComponentParameter(18, "Icon", MoreIcon);
        builder.CloseComponent();
        builder.AddContent(19, " ");
        builder.AddContent(20, (string)_messagesLocalizer[Messages.ThirdPartyPage_More]);
        builder.CloseElement();

        builder.CloseElement();

        // The checks run in this order and each returns early, so loading or a held lock hides
        // every other state.
        if (_loading || AuthenticationLock.IsLocked)
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "loading-wrapper");
            builder.AddAttribute(23, ScopeAttribute);
            builder.OpenComponent<Loading>(24);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // Reached after a load that stopped early for a signed-out user.
        if (!UserService.IsAuthenticated)
        {
            builder.OpenComponent<NotLoggedError>(25);
            builder.AddComponentParameter(26, "ErrorMessage", (string)_messagesLocalizer[Messages.ThirdPartyPage_NotLoggedIn_Title]);
            builder.AddComponentParameter(27, "SubMessage", (string)_messagesLocalizer[Messages.ThirdPartyPage_NotLoggedIn_Text]);
            builder.CloseComponent();
            return;
        }

        // Shows the permission error in place of the frame; _url is not touched by this state.
        if (_permissionError)
        {
            builder.OpenElement(28, "section");
            builder.AddAttribute(29, "class", "permission-error");
            builder.AddAttribute(30, ScopeAttribute);
            builder.OpenElement(31, "h1");
            builder.AddAttribute(32, ScopeAttribute);
            builder.AddContent(33, (string)_messagesLocalizer[Messages.ThirdPartyPage_PermissionError_Title]);
            builder.CloseElement();
            builder.AddMarkupContent(34, "\n                ");
            builder.OpenElement(35, "p");
            builder.AddAttribute(36, ScopeAttribute);
            builder.AddContent(37, (string)_messagesLocalizer[Messages.ThirdPartyPage_PermissionError_Text]);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // Loaded and signed in but no URL was obtained, so a not-found component is shown.
        if (_url is null)
        {
            builder.OpenComponent<NotFound>(38);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(39, "iframe");
        builder.AddAttribute(40, "src", _url);
        builder.AddAttribute(41, "allowfullscreen", "allowfullscreen");
        builder.AddAttribute(42, "mozallowfullscreen", "mozallowfullscreen");
        builder.AddAttribute(43, "msallowfullscreen", "msallowfullscreen");
        builder.AddAttribute(44, "oallowfullscreen", "oallowfullscreen");
        builder.AddAttribute(45, "webkitallowfullscreen", "webkitallowfullscreen");
        builder.AddAttribute(46, "frameborder", "0");
        builder.AddAttribute(47, "allow", "clipboard-read; clipboard-write self " + _siteUrl);
        builder.AddAttribute(48, ScopeAttribute);
        builder.CloseElement();
    }

    /// <summary>
    /// Removing the handler stops a lock that outlives this page from calling back into it.
    /// </summary>
    public void Dispose()
    {
        // The lock outlives the page, so the page stops listening once it is gone.
        AuthenticationLock.Unlocked -= ThirdPartyServicesPage_Unlocked;

        GC.SuppressFinalize(this);
    }
}

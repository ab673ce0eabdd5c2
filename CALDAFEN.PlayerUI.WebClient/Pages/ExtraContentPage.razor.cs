/*
 * Fetches an extra content page through a script call and shows it with its script elements
 * removed. Each parameter change reloads the page for the current ContentId and UI language, and
 * the script later calls ContentLoaded with the page's HTML. A missing base URL or empty content
 * sends the user home with a full reload.
 */
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

public partial class ExtraContentPage : IDisposable
{
    [Inject]
    IOptions<SiteInfoSettingsOptions> SiteInfoSettings { get; set; } = null!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private ILogger<ExtraContentPage> Logger { get; set; } = default!;

    [Inject]
    private IStringLocalizer<Messages> _messagesLocalizer { get; set; } = default!;

    [Parameter]
    public string ContentId { get; set; }

    private string? _content;

    private bool _loading;

    private DotNetObjectReference<ExtraContentPage>? _dotnetHelper;

    /// <summary>
    /// Runs whenever parameters are set, so moving to a different ContentId on the same page
    /// instance fetches again.
    /// </summary>
    protected override async Task OnParametersSetAsync() =>
        await LoadContentAsync();

    private async Task LoadContentAsync()
    {
        try
        {
            _loading = true;

            if (SiteInfoSettings.Value.ExtraContentBaseUrl is null)
            {
                NavigateToHome();
                return;
            }

            // One reference is kept across reloads and is disposed only with the page.
            _dotnetHelper ??= DotNetObjectReference.Create(this);
            await JSRuntime.InvokeVoidAsync("getExtraPageContent", _dotnetHelper, SiteInfoSettings.Value.ExtraContentBaseUrl, ContentId, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }
        catch (Exception ex)
        {
            Logger.LogError("Couldn't load the extra page content. Error message: {errorMessage}", ex.Message);
            // Ends the spinner so the no-content view with its link home shows instead.
            _loading = false;
        }
    }

    [JSInvokable]
    public void ContentLoaded(string content)
    {
        _content = content;

        if (string.IsNullOrEmpty(content))
        {
            NavigateToHome();
            return;
        }

        _loading = false;

        // The pattern ignores case, spans lines and is lazy, so it removes each element up to its
        // first closing tag: "<p>a</p><SCRIPT>\nx()</script>" becomes "<p>a</p>".
        _content = RemoveScriptRegex().Replace(_content, "");
        StateHasChanged();
    }

    public void Dispose()
    {
        // The reference handed to the script keeps the page alive until it is disposed.
        _dotnetHelper?.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Replacing the history entry keeps Back from returning to the empty page, and forceLoad
    /// reloads the app from the server.
    /// </summary>
    private void NavigateToHome() => NavigationManager?.NavigateTo("/", forceLoad: true, replace: true);

    [GeneratedRegex("<script\\b[^>]*>.*?</script>", RegexOptions.IgnoreCase | RegexOptions.Singleline)]
    private static partial Regex RemoveScriptRegex();
}

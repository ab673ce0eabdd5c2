/*
 * Loads a disclaimer through a script call and shows it as HTML. Initialization gives the script a
 * reference to this page, a base key and a language key; the script answers by calling
 * ContentLoaded with Markdown, which becomes HTML and ends the loading state. The script's link
 * setup runs again after each render.
 */
using Markdig;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

public partial class Disclaimer : IDisposable
{
    [Inject]
    IJSRuntime JSRuntime { get; set; } = null!;

    [Inject]
    private IAppSettingsService AppSettingsService { get; set; } = null!;

    [Inject]
    private ILogger<Disclaimer> Logger { get; set; } = default!;

    [Inject]
    private IStringLocalizer<Messages> _messagesLocalizer { get; set; } = default!;

    [Inject]
    private IOptions<SiteInfoSettingsOptions> siteInfoSettings { get; set; } = default!;

    private string? _content;

    private bool _loading = true;

    private DotNetObjectReference<Disclaimer>? _dotnetHelper;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _loading = true;
            // Lets the script call ContentLoaded back once the text is fetched, so _loading stays
            // true until then.
            _dotnetHelper = DotNetObjectReference.Create(this);
            await JSRuntime.InvokeVoidAsync("getLocalizedDisclaimer", _dotnetHelper, AppSettingsService.SiteInfoSettings.DisclaimerBaseKey, GetCurrentAllowedTwoLetterLanguageKey());
        }
        catch (Exception ex)
        {
            Logger.LogError("Couldn't load the extra page content. Error message: {errorMessage}", ex.Message);
            // Ends the spinner so the not-found view shows instead.
            _loading = false;
        }
    }

    /// <summary>
    /// Only "en" and "es" are allowed; any other UI language, for example "fr", falls back to the
    /// first entry of the set.
    /// </summary>
    private static string GetCurrentAllowedTwoLetterLanguageKey()
    {
        var allowedLanguageKeys = new HashSet<string> { "en", "es" };
        var currentUiCultureKey = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        return allowedLanguageKeys.Contains(currentUiCultureKey)
            ? currentUiCultureKey
            : allowedLanguageKeys.First();
    }

    /// <summary>
    /// Runs after every render, not only the first, so the setup also runs after the re-render that
    /// ContentLoaded requests.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender) =>
        await JSRuntime.InvokeVoidAsync("setupSectionLinks");

    [JSInvokable]
    public void ContentLoaded(string content)
    {
        // A new pipeline is built on each call; the advanced extensions add Markdown syntax beyond
        // the basic set, such as tables.
        var pipeline = new MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

        _content = Markdown.ToHtml(content, pipeline);
        _loading = false;

        // The call arrives from script, outside the component's own event handling, so without
        // this the page would not re-render.
        StateHasChanged();
    }

    public void Dispose()
    {
        // The reference handed to the script keeps the page alive until it is disposed.
        _dotnetHelper?.Dispose();
        GC.SuppressFinalize(this);
    }
}

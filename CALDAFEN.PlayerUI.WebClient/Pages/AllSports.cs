/*
 * Renders the all-sports page directly through the render tree. It has a Popular section with a
 * live link, an optional main-games link and the popular leagues, then an all-sports list, then an
 * Others section of extra, fixed, contact and agent links. OnInitializedAsync fetches prematch
 * navigation once and clears _loading, and until then BuildRenderTree emits only the Loading
 * component. Every link repeats one anchor structure ending in ArrowIconMarkup. Every element the
 * page opens itself carries ScopeAttribute so it matches the token written inside the raw markup
 * strings.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using MudBlazor;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.CommonPages.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

/// <summary>
/// The page is reached only at this path and takes no parameters; everything it shows comes from
/// injected services and settings.
/// </summary>
[Route("/all-sports")]
public class AllSports : ComponentBase
{
    /// <summary>
    /// Valueless attribute added to each element opened through the builder. The identical token is
    /// typed literally inside ArrowIconMarkup, MainGamesIconMarkup and the Popular title markup, so
    /// changing it here without editing those strings would split the page into elements that share
    /// it and elements that do not.
    /// </summary>
    private const string ScopeAttribute = "b-m636t1n3ed";

    /// <summary>
    /// Trailing arrow icon appended as the last child of every link anchor. AddMarkupContent
    /// inserts it unescaped, so it must remain well-formed HTML.
    /// </summary>
    private const string ArrowIconMarkup =
        "<span class=\"arrow-icon\" b-m636t1n3ed><svg width=\"5\" height=\"9\" viewBox=\"0 0 5 9\" fill=\"#0050a8\" style=\"flex-shrink: 0;\" b-m636t1n3ed><g id=\"arrow-right_svg__Page-1\" stroke=\"none\" stroke-width=\"1\" b-m636t1n3ed><path d=\"M.148.148a.5.5 0 000 .71l3.636 3.637L.148 8.143a.502.502 0 00.709.71l3.995-3.998a.5.5 0 000-.71L.857.149a.5.5 0 00-.71 0z\" id=\"arrow-right_svg__arrow-right\" b-m636t1n3ed></path></g></svg></span>";

    /// <summary>
    /// Icon for the main-games link, inserted whole in place of the icon span that the other links
    /// build element by element. Its trailing newline and spaces become whitespace in the output.
    /// </summary>
    private const string MainGamesIconMarkup =
        "<span class=\"section-icon\" b-m636t1n3ed><svg xmlns=\"http://www.w3.org/2000/svg\" height=\"25\" viewBox=\"0 0 24 24\" style=\"color: var(--mud-palette-primary)\" b-m636t1n3ed><path fill=\"currentColor\" fill-rule=\"evenodd\" clip-rule=\"evenodd\" d=\"M12 2.75C11.3423 2.75 10.6951 2.96164 9.08062 3.5143L8.5078 3.71037C6.99521 4.22814 5.8921 4.60605 5.11759 4.92069C4.731 5.07774 4.4509 5.20935 4.25429 5.32353C4.15722 5.3799 4.09034 5.42642 4.04567 5.46273C4.0078 5.49351 3.99336 5.51095 3.99129 5.51349C3.98936 5.51663 3.97693 5.5374 3.95943 5.58654C3.93944 5.64265 3.91729 5.72309 3.89571 5.83506C3.85204 6.06169 3.81894 6.37301 3.79608 6.79292C3.75028 7.63411 3.75 8.80833 3.75 10.4167V11.9914C3.75 17.1665 7.6199 19.7135 10.1988 20.84C10.5703 21.0023 10.7848 21.0941 11.0236 21.1552C11.2517 21.2136 11.53 21.25 12 21.25C12.47 21.25 12.7483 21.2136 12.9764 21.1552C13.2152 21.0941 13.4297 21.0023 13.8012 20.84C16.3801 19.7135 20.25 17.1665 20.25 11.9914V10.4167C20.25 8.80833 20.2497 7.63411 20.2039 6.79292C20.1811 6.37301 20.148 6.06169 20.1043 5.83506C20.0827 5.72309 20.0606 5.64265 20.0406 5.58654C20.0231 5.53737 20.0106 5.5166 20.0087 5.51348C20.0066 5.51092 19.9922 5.49349 19.9543 5.46273C19.9097 5.42642 19.8428 5.3799 19.7457 5.32353C19.5491 5.20935 19.269 5.07774 18.8824 4.92069C18.1079 4.60605 17.0048 4.22814 15.4922 3.71037L14.9194 3.5143C13.3049 2.96164 12.6577 2.75 12 2.75ZM8.72339 2.05112C10.1673 1.55658 11.0625 1.25 12 1.25C12.9375 1.25 13.8327 1.55658 15.2766 2.05112C15.319 2.06563 15.3618 2.0803 15.4052 2.09514L16.004 2.30013C17.4854 2.8072 18.6286 3.19852 19.447 3.53099C19.8592 3.69846 20.2136 3.86067 20.499 4.02641C20.7737 4.1859 21.0492 4.38484 21.2364 4.65154C21.4214 4.91516 21.5171 5.23924 21.5772 5.55122C21.6397 5.87556 21.6774 6.26464 21.7017 6.71136C21.75 7.5984 21.75 8.81361 21.75 10.3898V11.9914C21.75 18.0924 17.142 21.0175 14.4017 22.2146L14.3746 22.2264C14.0348 22.3749 13.7154 22.5144 13.3484 22.6084C12.9609 22.7076 12.5493 22.75 12 22.75C11.4507 22.75 11.0391 22.7076 10.6516 22.6084C10.2846 22.5144 9.96523 22.3749 9.62543 22.2264L9.59833 22.2146C6.85803 21.0175 2.25 18.0924 2.25 11.9914V10.3899C2.25 8.81365 2.25 7.59841 2.2983 6.71136C2.32262 6.26464 2.36031 5.87556 2.42281 5.55122C2.48293 5.23924 2.5786 4.91516 2.76363 4.65154C2.95082 4.38484 3.22634 4.1859 3.50098 4.02641C3.78637 3.86067 4.14078 3.69846 4.55303 3.53099C5.3714 3.19852 6.51462 2.8072 7.99595 2.30014L8.59483 2.09514C8.63817 2.0803 8.68101 2.06563 8.72339 2.05112Z\" b-m636t1n3ed></path></svg></span>\n                    ";

    /// <summary>
    /// Used only once, after the first render, and guarded there against null.
    /// </summary>
    [Inject]
    private IScrollManager ScrollManager { get; set; } = null!;

    [Inject]
    private IEventService EventService { get; set; } = null!;

    [Inject]
    private IUserService UserService { get; set; } = null!;

    [Inject]
    private IAppSettingsService AppSettingsService { get; set; } = null!;

    [Inject]
    private IWagerTypesStore WagerTypesStore { get; set; } = null!;

    /// <summary>
    /// Live is offered only when the site feature flag is on. For a signed-in player the wager
    /// profile must also exist with EnableLive true, so a null PlayerLiveProfile hides live, while
    /// anonymous visitors depend on the flag alone. Example: flag on, signed in, profile null gives
    /// false.
    /// </summary>
    public bool AllowLive => AppSettingsService.FeaturesSettings.AllowLive &&
                      (UserService.IsAuthenticated
                          ? WagerTypesStore.PlayerLiveProfile?.EnableLive == true
                          : true);

    /// <summary>
    /// Sequence numbers are tied to source position, not to data. Each loop reuses the same numbers
    /// on every iteration so the renderer can diff repeated rows. New elements need fresh constant
    /// numbers, and existing ones must never be computed from runtime values.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While loading, only the spinner is emitted and the method returns, so nothing below
        // reads _navigationDefinitions before it has been fetched.
        if (_loading)
        {
            builder.OpenComponent<Loading>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "section");
        builder.AddAttribute(3, ScopeAttribute);
        // This title is fixed text in raw markup, unlike the later section titles, which come from
        // the localizer.
        builder.AddMarkupContent(4, "<div class=\"section-title\" b-m636t1n3ed>Popular</div>");

        // The live link needs both AllowLive and at least one Live entry. An empty Live array
        // hides it even when live is allowed.
        if (AllowLive && _navigationDefinitions.Live.Length != 0)
        {
            builder.OpenElement(5, "a");
            builder.AddAttribute(6, "class", "section-link");
            builder.AddAttribute(7, "href", "/live");
            builder.AddAttribute(8, "role", "button");
            builder.AddAttribute(9, ScopeAttribute);
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "section-details");
            builder.AddAttribute(12, ScopeAttribute);
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "section-icon");
            builder.AddAttribute(15, ScopeAttribute);
            builder.OpenElement(16, "span");
            builder.AddAttribute(17, "class", "logo-badge");
            builder.AddAttribute(18, ScopeAttribute);
            builder.OpenElement(19, "span");
            builder.AddAttribute(20, ScopeAttribute);
            // The badge shows the total Amount across all Live entries. For example, entries with
            // 3 and 5 display 8.
            builder.AddContent(21, _navigationDefinitions.Live.Sum(nav => nav.Amount));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(22, "\n                    ");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "section-name");
            builder.AddAttribute(25, ScopeAttribute);
            builder.AddContent(26, (string)_messagesLocalizer[Messages.MainNavMenu_Live]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\n                ");
            builder.AddMarkupContent(28, ArrowIconMarkup);
            builder.CloseElement();
        }

        // Adds a main-games link to the site root when the site settings request it, independent
        // of live availability.
        if (AppSettingsService.SiteInfoSettings.DisplayHomePageAsMainGames)
        {
            builder.OpenElement(29, "a");
            builder.AddAttribute(30, "class", "section-link");
            builder.AddAttribute(31, "href", "/");
            builder.AddAttribute(32, "role", "button");
            builder.AddAttribute(33, ScopeAttribute);
            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", "section-details");
            builder.AddAttribute(36, ScopeAttribute);
            builder.AddMarkupContent(37, MainGamesIconMarkup);
            builder.OpenElement(38, "span");
            builder.AddAttribute(39, "class", "section-name");
            builder.AddAttribute(40, ScopeAttribute);
            builder.AddContent(41, (string)_messagesLocalizer[Messages.AllSports_MainGames]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(42, "\n                ");
            builder.AddMarkupContent(43, ArrowIconMarkup);
            builder.CloseElement();
        }

        // One row per popular league, in the order the navigation response lists them. The slug is
        // appended as the query value, so slug "abc" links to /league?slug=abc, and the icon URL
        // is resolved from the logos settings for that league.
        foreach (var league in _navigationDefinitions.Popular)
        {
            var leagueUrl = "/league?slug=" + league.Slug;
            var iconUrl = LogosExtensions.GetNavigationLeagueIconUrl(SettingsService.FeaturesSettings.LogosSettings, league);
            builder.OpenElement(44, "a");
            builder.AddAttribute(45, "class", "section-link");
            builder.AddAttribute(46, "href", leagueUrl);
            builder.AddAttribute(47, "role", "button");
            builder.AddAttribute(48, ScopeAttribute);
            builder.OpenElement(49, "span");
            builder.AddAttribute(50, "class", "section-details");
            builder.AddAttribute(51, ScopeAttribute);
            builder.OpenElement(52, "span");
            builder.AddAttribute(53, "class", "section-icon");
            builder.AddAttribute(54, ScopeAttribute);
            builder.OpenElement(55, "img");
            builder.AddAttribute(56, "src", iconUrl);
            builder.AddAttribute(57, "height", "25");
            // The alt text is the league name followed by " logo", so an empty name leaves only "
            // logo".
            builder.AddAttribute(58, "alt", league.Name + " logo");
            builder.AddAttribute(59, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n                    ");
            builder.OpenElement(61, "span");
            builder.AddAttribute(62, "class", "section-name");
            builder.AddAttribute(63, ScopeAttribute);
            builder.AddContent(64, league.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(65, "\n                ");
            builder.AddMarkupContent(66, ArrowIconMarkup);
            builder.CloseElement();
        }

        // Closes the Popular section. Every OpenElement above has a matching CloseElement, and a
        // missing one would nest the following sections inside this one.
        builder.CloseElement();

        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "section");
        builder.AddAttribute(69, ScopeAttribute);
        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "section-title");
        builder.AddAttribute(72, ScopeAttribute);
        // Unlike the other lookups, this title uses a string key rather than a Messages member, so
        // a renamed resource would not be caught at compile time.
        builder.AddContent(73, (string)_messagesLocalizer["AllSportsPage_AllSportsSectionTitle"]);
        builder.CloseElement();

        // One row per sport. The URL, icon class and display name are all derived from the slug,
        // so slug "abc" links to /sport/abc and gets its class and label from
        // MessagesCultureHelpers.
        foreach (var sport in _navigationDefinitions.Sports)
        {
            var sportUrl = "/sport/" + sport.Slug;
            builder.OpenElement(74, "a");
            builder.AddAttribute(75, "class", "section-link");
            builder.AddAttribute(76, "href", sportUrl);
            builder.AddAttribute(77, "role", "button");
            builder.AddAttribute(78, ScopeAttribute);
            builder.OpenElement(79, "span");
            builder.AddAttribute(80, "class", "section-details");
            builder.AddAttribute(81, ScopeAttribute);
            builder.OpenElement(82, "span");
            builder.AddAttribute(83, "class", "section-icon");
            builder.AddAttribute(84, ScopeAttribute);
            builder.OpenElement(85, "span");
            builder.AddAttribute(86, "class", MessagesCultureHelpers.GetSportSlugIconClass(sport.Slug));
            builder.AddAttribute(87, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(88, "\n                    ");
            builder.OpenElement(89, "span");
            builder.AddAttribute(90, "class", "section-name");
            builder.AddAttribute(91, ScopeAttribute);
            builder.AddContent(92, MessagesCultureHelpers.GetSportSlugValue(_messagesLocalizer, sport.Slug));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(93, "\n                ");
            builder.AddMarkupContent(94, ArrowIconMarkup);
            builder.CloseElement();
        }

        builder.CloseElement();

        // The Others section adds an inline 15px top margin that the earlier sections do not have.
        builder.OpenElement(95, "div");
        builder.AddAttribute(96, "class", "section");
        builder.AddAttribute(97, "style", "margin-top: 15px");
        builder.AddAttribute(98, ScopeAttribute);
        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "section-title");
        builder.AddAttribute(101, ScopeAttribute);
        builder.AddContent(102, (string)_messagesLocalizer["AllSportsPage_OthersSectionTitle"]);
        builder.CloseElement();

        // If the options value or its link list is null, only the extra links are skipped. The
        // fixed links, contact and agent rows below still render.
        if (LayoutSettings?.Value?.ExtraNavbarLinks != null)
        {
            foreach (var extraLink in LayoutSettings.Value.ExtraNavbarLinks)
            {
                builder.OpenElement(103, "a");
                builder.AddAttribute(104, "class", "section-link");
                builder.AddAttribute(105, "href", extraLink.Url);
                builder.AddAttribute(106, "role", "button");
                builder.AddAttribute(107, ScopeAttribute);
                builder.OpenElement(108, "span");
                builder.AddAttribute(109, "class", "section-details");
                builder.AddAttribute(110, ScopeAttribute);
                builder.OpenElement(111, "span");
                builder.AddAttribute(112, "class", "section-name");
                builder.AddAttribute(113, ScopeAttribute);
                // Extra links and fixed links both get their titles from the same helper, so both
                // lists use one localization rule.
                builder.AddContent(114, LocalizationExtensions.GetNavigationItemTitle(_messagesLocalizer, extraLink));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(115, "\n                    ");
                builder.AddMarkupContent(116, ArrowIconMarkup);
                builder.CloseElement();
            }
        }

        // The fixed link list always renders, after any extra links, and does not depend on
        // settings.
        foreach (var otherLink in CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Helpers.Constants.OtherLinks)
        {
            builder.OpenElement(117, "a");
            builder.AddAttribute(118, "class", "section-link");
            builder.AddAttribute(119, "href", otherLink.Url);
            builder.AddAttribute(120, "role", "button");
            builder.AddAttribute(121, ScopeAttribute);
            builder.OpenElement(122, "span");
            builder.AddAttribute(123, "class", "section-details");
            builder.AddAttribute(124, ScopeAttribute);
            builder.OpenElement(125, "span");
            builder.AddAttribute(126, "class", "section-name");
            builder.AddAttribute(127, ScopeAttribute);
            builder.AddContent(128, LocalizationExtensions.GetNavigationItemTitle(_messagesLocalizer, otherLink));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(129, "\n                ");
            builder.AddMarkupContent(130, ArrowIconMarkup);
            builder.CloseElement();
        }

        // The contact link appears only when the configured phone string is non-empty. The phone
        // number itself is not rendered; the link only points to /contact.
        var hasContactPhone = SettingsService is not null && SettingsService.SiteInfoSettings.ContactPhone.Length != 0;
        if (hasContactPhone)
        {
            builder.OpenElement(131, "a");
            builder.AddAttribute(132, "class", "section-link");
            builder.AddAttribute(133, "href", "/contact");
            builder.AddAttribute(134, "role", "button");
            builder.AddAttribute(135, ScopeAttribute);
            builder.OpenElement(136, "span");
            builder.AddAttribute(137, "class", "section-details");
            builder.AddAttribute(138, ScopeAttribute);
            builder.OpenElement(139, "span");
            builder.AddAttribute(140, "class", "section-name");
            builder.AddAttribute(141, ScopeAttribute);
            builder.AddContent(142, (string)_messagesLocalizer[Messages.NavigationItem_Contact]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(143, "\n                ");
            builder.AddMarkupContent(144, ArrowIconMarkup);
            builder.CloseElement();
        }

        // Only a null agent URL hides this link, so an empty string still produces an anchor. The
        // target attribute opens it in a new browsing context.
        if (SettingsService.SiteInfoSettings.AgentSiteUrl != null)
        {
            builder.OpenElement(145, "a");
            builder.AddAttribute(146, "class", "section-link");
            builder.AddAttribute(147, "href", SettingsService.SiteInfoSettings.AgentSiteUrl);
            builder.AddAttribute(148, "role", "button");
            builder.AddAttribute(149, "target", "_blank");
            builder.AddAttribute(150, ScopeAttribute);
            builder.OpenElement(151, "span");
            builder.AddAttribute(152, "class", "section-details");
            builder.AddAttribute(153, ScopeAttribute);
            builder.OpenElement(154, "span");
            builder.AddAttribute(155, "class", "section-name");
            builder.AddAttribute(156, ScopeAttribute);
            builder.AddContent(157, MessagesCultureHelpers.GetAgentsLinkTitle(_messagesLocalizer));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(158, "\n                ");
            builder.AddMarkupContent(159, ArrowIconMarkup);
            builder.CloseElement();
        }

        // Closes the Others section, the last element the page emits.
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Only prematch navigation is requested. The Live entries used for the badge come from
        // this same response.
        // The field is assigned before _loading is cleared. The next render therefore never reads
        // stale default data with the spinner already gone.
        _navigationDefinitions = await EventService.GetNavigationAsync(FixtureTypeRequest.Prematch);
        _loading = false;
    }

    /// <summary>
    /// firstRender is true only once per page instance, so the scroll to top runs once and not
    /// again when data arrives and the page re-renders.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender && ScrollManager is not null)
        {
            await ScrollManager.ScrollToTopAsync(null);
        }
    }

    /// <summary>
    /// All visible text on the page, apart from league names and link URLs, goes through this
    /// localizer.
    /// </summary>
    [Inject]
    private IStringLocalizer<Messages> _messagesLocalizer { get; set; } = null!;

    [Inject]
    private IOptions<LayoutSettingsOptions> LayoutSettings { get; set; } = null!;

    /// <summary>
    /// Same service type as AppSettingsService but injected separately. League icons, contact and
    /// agent checks read settings through this property, while AllowLive and the main-games check
    /// use the other one.
    /// </summary>
    [Inject]
    private IAppSettingsService SettingsService { get; set; } = null!;

    [Inject]
    private IUrlQueryService UrlQueryService { get; set; } = null!;

    /// <summary>
    /// Starts true so the first render shows the spinner. Only OnInitializedAsync clears it, and
    /// nothing sets it back.
    /// </summary>
    private bool _loading = true;

    /// <summary>
    /// Begins as a default instance and is replaced whole by the fetched navigation.
    /// BuildRenderTree reads its Live, Popular and Sports members only once _loading is false.
    /// </summary>
    private NavigationDefinitions _navigationDefinitions = new();
}

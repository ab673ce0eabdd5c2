/*
 * Renders the contact page by building the Blazor render tree by hand. It draws a tab header
 * titled from localized messages, then a single ordered list. The list holds a phone section and a
 * social-links section, each shown only when site settings supply entries, followed by nine fixed
 * localized lines. Every element gets the same bare scope attribute that also appears inside the
 * SVG icon strings, so one set of scoped styles applies to both builder-made elements and raw
 * markup. Each frame gets a literal sequence number tied to its place in the code, so Blazor's
 * diff can match frames between renders. Loops reuse the same numbers for each item, and the icon
 * helper picks one number per icon kind.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;
using Microsoft.Extensions.Localization;

namespace CALDAFEN.PlayerUI.WebClient.Pages;

/// <summary>
/// The page is reached at the /contact path. It takes no parameters, so each render depends only on
/// the injected localizer and settings.
/// </summary>
[Route("/contact")]
public class ContactPage : ComponentBase
{
    /// <summary>
    /// Added to every element the builder opens, and matches the same attribute written inside each
    /// icon string. Changing it in one place and not the others would leave those elements outside
    /// the same scoped styles.
    /// </summary>
    private const string ScopeAttribute = "b-4hx63sfl62";

    /// <summary>
    /// Unlike the social icons below, the phone icon string carries its own span wrapper with the
    /// social-link-icon class and some trailing whitespace. It is inserted directly into the li,
    /// with no span from the builder. The icons fill with currentColor, and their style sets color
    /// to the theme's primary palette variable, so they follow that variable.
    /// </summary>
    private const string PhoneIconMarkup = "<span class=\"social-link-icon\" b-4hx63sfl62><svg xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" width=\"25px\" height=\"25px\" version=\"1.1\" style=\"shape-rendering:geometricPrecision; text-rendering:geometricPrecision; image-rendering:optimizeQuality; fill-rule:evenodd; clip-rule:evenodd; color: var(--mud-palette-primary)\" viewBox=\"0 0 6.97 6.97\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:xodm=\"http://www.corel.com/coreldraw/odm/2003\" b-4hx63sfl62><g b-4hx63sfl62><path fill=\"currentColor\" class=\"fil0\" d=\"M3.48 0.09c1.88,0 3.4,1.52 3.4,3.39 0,1.88 -1.52,3.4 -3.4,3.4 -1.87,0 -3.39,-1.52 -3.39,-3.4 0,-1.87 1.52,-3.39 3.39,-3.39zm-1.95 2.48c0.05,1.08 1.54,2.46 2.54,2.78 0.67,0.22 1.68,-0.21 1.28,-0.6l-0.63 -0.63c-0.09,-0.09 -0.25,-0.08 -0.34,0.01l-0.36 0.36c-0.77,-0.42 -1.1,-0.75 -1.52,-1.52l0.36 -0.36c0.09,-0.1 0.1,-0.25 0.01,-0.35l-0.63 -0.62c-0.35,-0.35 -0.73,0.52 -0.71,0.93z\" b-4hx63sfl62></path></g></svg></span>\n                        ";

    /// <summary>
    /// Each social icon string is a bare svg placed inside a span opened by the builder. It is
    /// inserted verbatim as markup, so it must stay well-formed or the page's markup breaks around
    /// it.
    /// </summary>
    private const string FacebookIconMarkup = "<svg xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" width=\"25px\" height=\"25px\" version=\"1.1\" style=\"shape-rendering:geometricPrecision; text-rendering:geometricPrecision; image-rendering:optimizeQuality; fill-rule:evenodd; clip-rule:evenodd; color: var(--mud-palette-primary);\" viewBox=\"0 0 8.64 8.64\" b-4hx63sfl62><g id=\"Layer_x0020_1\" b-4hx63sfl62><path fill=\"transparent\" d=\"M4.58 1.74c-0.38,0.04 -1.02,0.34 -1.02,1.17l0 0.78 -0.83 0 0 0.93 0.83 0 0 2.29 0.99 0 0 -2.29 0.75 0 0.13 -0.93 -0.88 0 0 -0.48c0,-0.24 0.01,-0.49 0.29,-0.59 0.18,-0.07 0.62,-0.03 0.62,-0.03l0 -0.78c0,0 -0.5,-0.11 -0.88,-0.07z\" b-4hx63sfl62></path>\n                                            <path fill=\"currentColor\" d=\"M5.46 2.59c0,0 -0.44,-0.04 -0.62,0.03 -0.28,0.1 -0.29,0.35 -0.29,0.59l0 0.48 0.88 0 -0.13 0.93 -0.75 0 0 2.29 -0.99 0 0 -2.29 -0.83 0 0 -0.93 0.83 0 0 -0.78c0,-0.83 0.64,-1.13 1.02,-1.17 0.38,-0.04 0.88,0.07 0.88,0.07l0 0.78zm-1.14 -2.59c-2.39,0 -4.32,1.93 -4.32,4.32 0,2.39 1.93,4.32 4.32,4.32 2.39,0 4.32,-1.930 4.32,-4.32 0,-2.39 -1.93,-4.32 -4.32,-4.32z\" b-4hx63sfl62></path></g></svg>";

    private const string InstagramIconMarkup = "<svg xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" width=\"25px\" height=\"25px\" version=\"1.1\" style=\"shape-rendering:geometricPrecision; text-rendering:geometricPrecision; image-rendering:optimizeQuality; fill-rule:evenodd; clip-rule:evenodd; color: var(--mud-palette-primary);\" viewBox=\"0 0 8.75 8.75\" b-4hx63sfl62><g id=\"Layer_x0020_1\" b-4hx63sfl62><path fill=\"transparent\" d=\"M5.7 3.35c0.18,0 0.32,-0.14 0.32,-0.31 0,-0.17 -0.14,-0.31 -0.32,-0.31 -0.17,0 -0.31,0.14 -0.31,0.31 0,0.17 0.14,0.31 0.31,0.31z\" b-4hx63sfl62></path>\n                                            <path fill=\"transparent\" d=\"M4.37 3.56c0.45,0 0.82,0.37 0.82,0.81 0,0.45 -0.37,0.82 -0.82,0.82 -0.44,0 -0.81,-0.37 -0.81,-0.82 0,-0.44 0.37,-0.81 0.81,-0.81zm0 2.06c0.7,0 1.25,-0.55 1.25,-1.25 0,-0.69 -0.55,-1.24 -1.25,-1.24 -0.69,0 -1.25,0.55 -1.25,1.24 0,0.7 0.56,1.25 1.25,1.25z\" b-4hx63sfl62></path>\n                                            <path fill=\"transparent\" d=\"M2.31 3.13c0,-0.45 0.37,-0.82 0.81,-0.82l2.5 0c0.45,0 0.82,0.37 0.82,0.82l0 2.49c0,0.45 -0.37,0.82 -0.82,0.82l-2.5 0c-0.44,0 -0.81,-0.37 -0.81,-0.82l0 -2.49zm0.81 3.74l2.5 0c0.7,0 1.26,-0.55 1.26,-1.25l0 -2.49c0,-0.7 -0.56,-1.25 -1.26,-1.25l-2.5 0c-0.69,0 -1.24,0.55 -1.24,1.25l0 2.49c0,0.7 0.55,1.25 1.24,1.25z\" b-4hx63sfl62></path>\n                                            <path fill=\"currentColor\" d=\"M4.37 3.13c0.7,0 1.25,0.55 1.25,1.24 0,0.7 -0.55,1.25 -1.25,1.25 -0.69,0 -1.25,-0.55 -1.25,-1.25 0,-0.69 0.56,-1.24 1.25,-1.24zm1.33 -0.4c0.18,0 0.32,0.14 0.32,0.31 0,0.17 -0.14,0.31 -0.32,0.31 -0.17,0 -0.31,-0.14 -0.31,-0.31 0,-0.17 0.14,-0.31 0.31,-0.31zm-2.58 3.71l2.5 0c0.45,0 0.82,-0.37 0.82,-0.82l0 -2.49c0,-0.45 -0.37,-0.82 -0.82,-0.82l-2.5 0c-0.44,0 -0.81,0.37 -0.81,0.82l0 2.49c0,0.45 0.37,0.82 0.81,0.82z\" b-4hx63sfl62></path>\n                                            <path fill=\"currentColor\" d=\"M4.37 5.19c0.45,0 0.82,-0.37 0.82,-0.82 0,-0.44 -0.37,-0.81 -0.82,-0.81 -0.44,0 -0.81,0.37 -0.81,0.81 0,0.45 0.37,0.82 0.81,0.82z\" b-4hx63sfl62></path>\n                                            <path fill=\"currentColor\" d=\"M1.88 3.13c0,-0.7 0.55,-1.25 1.24,-1.25l2.5 0c0.7,0 1.26,0.55 1.26,1.25l0 2.49c0,0.7 -0.56,1.25 -1.26,1.25l-2.5 0c-0.69,0 -1.24,-0.55 -1.24,-1.25l0 -2.49zm2.49 5.62c2.42,0 4.38,-1.96 4.38,-4.38 0,-2.41 -1.96,-4.37 -4.38,-4.37 -2.41,0 -4.37,1.96 -4.37,4.37 0,2.42 1.96,4.38 4.37,4.38z\" b-4hx63sfl62></path></g></svg>";

    private const string LinkedinIconMarkup = "<svg xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" width=\"25px\" height=\"25px\" version=\"1.1\" style=\"shape-rendering:geometricPrecision; text-rendering:geometricPrecision; image-rendering:optimizeQuality; fill-rule:evenodd; clip-rule:evenodd; color: var(--mud-palette-primary);\" viewBox=\"0 0 8.76 8.76\" b-4hx63sfl62><g id=\"Layer_x0020_1\" b-4hx63sfl62><polygon fill=\"transparent\" points=\"2.16,6.55 3.14,6.55 3.14,3.49 2.16,3.49 \" b-4hx63sfl62></polygon>\n                                            <path fill=\"transparent\" d=\"M5.38 3.41c-0.27,0.05 -0.55,0.17 -0.76,0.51l0 -0.43 -0.91 0 0 3.06 0.95 0 0 -1.7c0,-0.15 0.05,-0.29 0.14,-0.41 0.1,-0.14 0.26,-0.22 0.44,-0.22 0.48,0 0.46,0.57 0.46,0.65l0 1.68 0.96 0 0 -2.06c0,-0.88 -0.8,-1.17 -1.28,-1.08z\" b-4hx63sfl62></path>\n                                            <path fill=\"transparent\" d=\"M2.65 1.99c-0.3,0 -0.55,0.24 -0.55,0.54 0,0.31 0.25,0.55 0.55,0.55 0.3,0 0.55,-0.24 0.55,-0.55 0,-0.3 -0.25,-0.54 -0.55,-0.54z\" b-4hx63sfl62></path>\n                                            <path fill=\"currentColor\" d=\"M5.7 6.55l0 -1.68c0,-0.08 0.02,-0.65 -0.46,-0.65 -0.18,0 -0.34,0.08 -0.44,0.22 -0.09,0.12 -0.14,0.26 -0.14,0.41l0 1.7 -0.95 0 0 -3.06 0.91 0 0 0.43c0.21,-0.34 0.49,-0.46 0.76,-0.51 0.48,-0.09 1.28,0.2 1.28,1.08l0 2.06 -0.96 0zm-3.05 -3.47c-0.3,0 -0.55,-0.24 -0.55,-0.55 0,-0.3 0.25,-0.54 0.55,-0.54 0.3,0 0.55,0.24 0.55,0.54 0,0.31 -0.25,0.55 -0.55,0.55zm0.49 3.47l-0.98 0 0 -3.06 0.98 0 0 3.06zm5.62 -2.17c0,-2.42 -1.96,-4.38 -4.38,-4.38 -2.42,0 -4.38,1.96 -4.38,4.38 0,2.42 1.96,4.38 4.38,4.38 2.42,0 4.38,-1.96 4.38,-4.38z\" b-4hx63sfl62></path></g></svg>";

    private const string MailIconMarkup = "<svg xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" width=\"25px\" height=\"25px\" version=\"1.1\" style=\"shape-rendering:geometricPrecision; text-rendering:geometricPrecision; image-rendering:optimizeQuality; fill-rule:evenodd; clip-rule:evenodd; color: var(--mud-palette-primary);\" viewBox=\"0 0 8.76 8.76\" b-4hx63sfl62><g id=\"Layer_x0020_1\" b-4hx63sfl62><path fill=\"currentColor\" d=\"M8.76 4.38c0,-2.42 -1.96,-4.38 -4.38,-4.38 -2.42,0 -4.38,1.96 -4.38,4.38 0,2.42 1.96,4.38 4.38,4.38 2.42,0 4.38,-1.96 4.38,-4.38zm-6.39 -1.7l4.33 0 0 3.4 -4.64 0 0 -3.4 0.31 0zm0.82 0.63l1.19 0.82 1.19 -0.82 -2.38 0zm2.89 0.15l-1.7 1.17 -1.69 -1.17 0 1.99 3.39 0 0 -1.99z\" b-4hx63sfl62></path></g></svg>";

    private const string MessengerIconMarkup = "<svg xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" width=\"25px\" height=\"25px\" version=\"1.1\" style=\"shape-rendering:geometricPrecision; text-rendering:geometricPrecision; image-rendering:optimizeQuality; fill-rule:evenodd; clip-rule:evenodd; color: var(--mud-palette-primary);\" viewBox=\"0 0 8.71 8.71\" b-4hx63sfl62><g id=\"Layer_x0020_1\" b-4hx63sfl62><path fill=\"transparent\" d=\"M4.62 5.02l-0.66 -0.67 -1.22 0.68 1.35 -1.43 0.65 0.67 1.23 -0.69 -1.35 1.44zm-0.27 -3.1c-1.37,0 -2.49,1.04 -2.49,2.32 0,0.73 0.36,1.38 0.92,1.8l0 0.89 0.84 -0.47c0.24,0.07 0.49,0.11 0.73,0.11 1.38,0 2.5,-1.05 2.5,-2.33 0,-1.28 -1.12,-2.32 -2.5,-2.32z\" b-4hx63sfl62></path>\n                                            <polygon fill=\"currentColor\" points=\"4.09,3.6 2.74,5.03 3.96,4.35 4.62,5.02 5.97,3.58 4.74,4.27 \" b-4hx63sfl62></polygon>\n                                            <path fill=\"currentColor\" d=\"M4.35 6.57c-0.24,0 -0.49,-0.04 -0.73,-0.11l-0.84 0.47 0 -0.89c-0.56,-0.42 -0.92,-1.07 -0.92,-1.8 0,-1.28 1.12,-2.32 2.49,-2.32 1.38,0 2.5,1.04 2.5,2.32 0,1.28 -1.12,2.33 -2.5,2.33zm0 -6.57c-2.4,0 -4.35,1.95 -4.35,4.35 0,2.41 1.95,4.36 4.35,4.36 2.41,0 4.36,-1.95 4.36,-4.36 0,-2.4 -1.95,-4.35 -4.36,-4.35z\" b-4hx63sfl62></path></g></svg>";

    private const string WhatsAppIconMarkup = "<svg xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" width=\"25px\" height=\"25px\" version=\"1.1\" style=\"shape-rendering:geometricPrecision; text-rendering:geometricPrecision; image-rendering:optimizeQuality; fill-rule:evenodd; clip-rule:evenodd; color: var(--mud-palette-primary);\" viewBox=\"0 0 8.76 8.76\" b-4hx63sfl62><g id=\"Layer_x0020_1\" b-4hx63sfl62><path fill=\"currentColor\" d=\"M4.38 0c-2.42,0 -4.38,1.96 -4.38,4.38 0,2.42 1.96,4.38 4.38,4.38 2.42,0 4.38,-1.96 4.38,-4.38 0,-2.42 -1.96,-4.38 -4.38,-4.38z\" b-4hx63sfl62></path>\n                                            <path fill=\"white\" d=\"M5.06 4.72c-0.06,0.06 -0.25,0.32 -0.25,0.32 0,0 -0.24,0.05 -0.67,-0.32 -0.43,-0.38 -0.42,-0.61 -0.42,-0.61 0,0 0.23,-0.23 0.27,-0.3 0.05,-0.06 -0.3,-0.62 -0.37,-0.63 -0.07,-0.02 -0.44,0.04 -0.54,0.37 -0.09,0.32 0.08,0.94 0.76,1.52 0.67,0.58 1.31,0.65 1.62,0.51l0 0c0.31,-0.15 0.31,-0.52 0.28,-0.59 -0.02,-0.07 -0.63,-0.33 -0.68,-0.27z\" b-4hx63sfl62></path>\n                                            <path fill=\"white\" d=\"M2.75 5.58l-0.04 -0.06c-0.23,-0.34 -0.35,-0.73 -0.35,-1.14 0,-0.54 0.21,-1.05 0.59,-1.43 0.38,-0.38 0.89,-0.59 1.43,-0.59 0.38,0 0.76,0.1 1.08,0.31 0.94,0.59 1.23,1.84 0.63,2.79 -0.28,0.46 -0.73,0.77 -1.26,0.89 -0.53,0.12 -1.07,0.03 -1.53,-0.26l-0.06 -0.03 -0.65 0.15 0.16 -0.63zm3.94 -1.72c-0.15,-0.62 -0.52,-1.14 -1.05,-1.48 -0.38,-0.24 -0.81,-0.36 -1.26,-0.36 -0.63,0 -1.22,0.24 -1.67,0.69 -0.45,0.45 -0.69,1.04 -0.69,1.67 0,0.45 0.12,0.88 0.36,1.26l-0.26 1.03 1.06 -0.25c0.37,0.21 0.78,0.33 1.2,0.33 0.17,0 0.35,-0.02 0.53,-0.06 0.61,-0.14 1.14,-0.52 1.47,-1.05 0.34,-0.53 0.45,-1.17 0.31,-1.78z\" b-4hx63sfl62></path></g></svg>";

    private const string XIconMarkup = "<svg xmlns=\"http://www.w3.org/2000/svg\" xml:space=\"preserve\" width=\"25px\" height=\"25px\" version=\"1.1\" style=\"shape-rendering:geometricPrecision; text-rendering:geometricPrecision; image-rendering:optimizeQuality; fill-rule:evenodd; clip-rule:evenodd; color: var(--mud-palette-primary);\" viewBox=\"0 0 20.54 20.54\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:xodm=\"http://www.corel.com/coreldraw/odm/2003\" b-4hx63sfl62><g id=\"Layer_x0020_1\" b-4hx63sfl62><path fill=\"currentColor\" d=\"M10.27 0c5.67,0 10.27,4.6 10.27,10.27 0,5.67 -4.6,10.27 -10.27,10.27 -5.67,0 -10.27,-4.6 -10.27,-10.27 0,-5.67 4.6,-10.27 10.27,-10.27zm3.95 4.48l1.97 0 -4.33 4.92 5.05 6.68 -3.96 0 -3.11 -4.06 -3.550 4.06 -1.97 0 4.58 -5.27 -4.84 -6.33 4.07 0 2.8 3.71 3.29 -3.71zm-0.69 10.45l1.09 0 -7.07 -9.34 -1.17 0 7.15 9.34z\" b-4hx63sfl62></path></g></svg>";

    /// <summary>
    /// Set by dependency injection before the first render. The null-forgiving initializer only
    /// silences nullable warnings, so the value is not usable in a constructor.
    /// </summary>
    [Inject] 
    private IStringLocalizer<Messages> _messagesLocalizer { get; set; } = null!;
    /// <summary>
    /// Supplies the phone numbers and social links. SiteInfoSettings is read again on every render,
    /// so the page shows whatever the service holds at that moment.
    /// </summary>
    [Inject] 
    private IAppSettingsService SettingsService { get; set; } = null!;

    /// <summary>
    /// Sequence numbers are assigned in ranges. The header and phones use 0 to 18, and the social
    /// links use 19 to 41, with 30 to 36 reserved for icons. The fixed items use 42 to 76. Each
    /// literal must stay tied to one position in the code; moving a number to another position
    /// makes the diff match the wrong frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Tabs is opened and closed with only its title parameter, so it gets no child content
        // from this page.
        builder.OpenComponent<Tabs>(0);
        builder.AddComponentParameter(1, "SectionTitle", (string)_messagesLocalizer["ContactPage_Title"]);
        builder.CloseComponent();
        // A whitespace-only text frame between the header and the list. It still needs its own
        // sequence number.
        builder.AddMarkupContent(2, "\n\n");

        builder.OpenElement(3, "ol");
        // The single-argument AddAttribute adds the attribute without a value, which is the form
        // the scope marker takes on every element here.
        builder.AddAttribute(4, ScopeAttribute);

        // Read once so that both sections use the same settings object during this render.
        var siteInfo = SettingsService.SiteInfoSettings;

        // Checking Length means an empty phone array drops the whole item, heading included. A
        // null array would throw here, not skip the item.
        if (siteInfo.ContactPhone.Length != 0)
        {
            builder.OpenElement(5, "li");
            builder.AddAttribute(6, ScopeAttribute);
            builder.AddContent(7, (string)_messagesLocalizer[Messages.ContactPage_ListItem_Phone]);
            builder.AddMarkupContent(8, "\n            ");
            builder.OpenElement(9, "ul");
            builder.AddAttribute(10, ScopeAttribute);
            // Each phone reuses sequences 11 to 18, which is allowed inside a loop. With no key
            // set, items are matched by position, so reordering phones updates the text and href
            // in place rather than moving elements.
            foreach (var phone in siteInfo.ContactPhone)
            {
                builder.OpenElement(11, "li");
                builder.AddAttribute(12, "class", "social-link");
                builder.AddAttribute(13, ScopeAttribute);
                // The phone icon string already brings its own span, which is why no span is
                // opened here as it is for social links.
                builder.AddMarkupContent(14, PhoneIconMarkup);
                builder.OpenElement(15, "a");
                // The value is appended as given, with no trimming or formatting. For example,
                // "123 456" becomes the href "tel:123 456", and the same raw value is shown as the
                // link text below.
                builder.AddAttribute(16, "href", "tel:" + phone);
                builder.AddAttribute(17, ScopeAttribute);
                builder.AddContent(18, phone);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // Gated the same way as the phones: an empty array omits the section, and a null array
        // throws.
        if (siteInfo.SocialMediaLinks.Length != 0)
        {
            builder.OpenElement(19, "li");
            builder.AddAttribute(20, ScopeAttribute);
            // The "Social links:" label is fixed text and does not come from the localizer, so it
            // stays the same in every language.
            builder.AddMarkupContent(21, "\n            Social links:\n            ");
            builder.OpenElement(22, "ul");
            builder.AddAttribute(23, ScopeAttribute);
            // All entries share sequences 24 to 41, matched by position like the phones.
            foreach (SocialMediaLink link in siteInfo.SocialMediaLinks)
            {
                builder.OpenElement(24, "li");
                builder.AddAttribute(25, "class", "social-link");
                builder.AddAttribute(26, ScopeAttribute);
                // The span is emitted even when the type has no icon, so each entry keeps an icon
                // slot with the same class and the link lines up with the others.
                builder.OpenElement(27, "span");
                builder.AddAttribute(28, "class", "social-link-icon");
                builder.AddAttribute(29, ScopeAttribute);
                // For "Instagram" the helper returns (31, InstagramIconMarkup), so the icon frame
                // gets sequence 31. An unrecognized type returns (0, null), and the span is left
                // empty.
                var (iconSequence, iconMarkup) = GetSocialIcon(link.Type);
                // Skipping the null case means no frame is added with the default sequence 0,
                // which is already used by the Tabs component above.
                if (iconMarkup != null)
                {
                    builder.AddMarkupContent(iconSequence, iconMarkup);
                }
                builder.CloseElement();
                // Sequence 37 comes right after the icon range of 30 to 36, so the numbers keep
                // rising after the span.
                builder.AddMarkupContent(37, "\n                        ");
                builder.OpenElement(38, "a");
                // The link's address and title are used exactly as the settings hold them. Blazor
                // encodes attribute values and text content when rendering.
                builder.AddAttribute(39, "href", link.Link);
                builder.AddAttribute(40, ScopeAttribute);
                builder.AddContent(41, link.Title);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // Each AddListItem call uses three sequence numbers starting at the one passed, and the
        // whitespace frame after it takes the fourth, so the start numbers step by four. For
        // example, the call at 42 uses 42 to 44, the whitespace uses 45, and the next call starts
        // at 46. The last call uses 74 to 76, so an appended item would take 77 for whitespace and
        // start at 78.
        AddListItem(builder, 42, Messages.ContactPage_ListItem_SupportingCostumers);
        builder.AddMarkupContent(45, "\n    ");
        AddListItem(builder, 46, Messages.ContactPage_ListItem_BestIndustryOdds);
        builder.AddMarkupContent(49, "\n    ");
        AddListItem(builder, 50, Messages.ContactPage_ListItem_WageringOpportunities);
        builder.AddMarkupContent(53, "\n    ");
        AddListItem(builder, 54, Messages.ContactPage_ListItem_SELDAVEXGaming);
        builder.AddMarkupContent(57, "\n    ");
        AddListItem(builder, 58, Messages.ContactPage_ListItem_DepositsAndPayouts);
        builder.AddMarkupContent(61, "\n    ");
        AddListItem(builder, 62, Messages.ContactPage_ListItem_Satisfying);
        builder.AddMarkupContent(65, "\n    ");
        AddListItem(builder, 66, Messages.ContactPage_ListItem_ExpandingBussiness);
        builder.AddMarkupContent(69, "\n    ");
        AddListItem(builder, 70, Messages.ContactPage_ListItem_ClerkExperience);
        builder.AddMarkupContent(73, "\n    ");
        AddListItem(builder, 74, Messages.ContactPage_ListItem_ManagingStaff);

        // Closes the ol opened at sequence 3. Every OpenElement must pair with one CloseElement in
        // this order, or later frames nest in the wrong parent.
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one li that carries the scope marker and the localized text for the key. The text is
    /// added as plain content, so any markup in a translation appears literally and is not
    /// interpreted.
    /// </summary>
    private void AddListItem(RenderTreeBuilder builder, int sequence, string key)
    {
        builder.OpenElement(sequence, "li");
        // The attribute and text use the two numbers after the element's own number, so callers
        // must leave that gap free.
        builder.AddAttribute(sequence + 1, ScopeAttribute);
        builder.AddContent(sequence + 2, (string)_messagesLocalizer[key]);
        builder.CloseElement();
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "facebook" or "LinkedIn" falls to the default and
    /// gets no icon. Each icon kind has its own sequence number, so the frame at a given number
    /// always holds the same SVG string.
    /// </summary>
    private static (int Sequence, string? Markup) GetSocialIcon(string? type) => type switch
    {
        "Facebook" => (30, FacebookIconMarkup),
        "Instagram" => (31, InstagramIconMarkup),
        "Linkedin" => (32, LinkedinIconMarkup),
        "Mail" => (33, MailIconMarkup),
        "Messenger" => (34, MessengerIconMarkup),
        "WhatsApp" => (35, WhatsAppIconMarkup),
        "X" => (36, XIconMarkup),
        _ => (0, null)
    };
}

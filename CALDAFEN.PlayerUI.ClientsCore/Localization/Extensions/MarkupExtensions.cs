using Microsoft.AspNetCore.Components;

namespace CALDAFEN.PlayerUI.ClientsCore.Localization.Extensions;

public static class MarkupExtensions
{
    /// <summary>
    /// Renders the string as HTML rather than as text.
    /// </summary>
    public static MarkupString AsMarkup(this string value) => new(value);
}

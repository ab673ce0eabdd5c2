/*
 * Holds display preferences with defaults; the two setter methods raise UserSettingsChanged, while
 * assigning properties directly raises nothing.
 */
using System;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

public class UserSettings
{
    public string Currency { get; set; } = "$";
    public string Language { get; set; } = "en-US";
    public char LineStyle { get; set; } = 'E';
    public char MLBLine { get; set; } = 'N';
    public int TimeZone { get; set; }

    /// <summary>
    /// The empty initial handler keeps the invocation list non-null, which SetTimeZone relies on
    /// when invoking without a null check.
    /// </summary>
    public event EventHandler UserSettingsChanged = delegate { };

    public void SetLineStyle(char lineStyle)
    {
        LineStyle = lineStyle;
        UserSettingsChanged?.Invoke(this, EventArgs.Empty);
    }

    public void SetTimeZone(int timeZone)
    {
        TimeZone = timeZone;
        UserSettingsChanged.Invoke(this, EventArgs.Empty);
    }
}

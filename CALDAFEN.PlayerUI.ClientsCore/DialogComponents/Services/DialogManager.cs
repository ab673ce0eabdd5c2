using Microsoft.AspNetCore.Components;
using MudBlazor;
using CALDAFEN.PlayerUI.ClientsCore.DialogComponents.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.DialogComponents.Services;

/// <summary>
/// Toasts go through MudBlazor's snackbar (the layout holds its provider).
/// </summary>
public class DialogManager(ISnackbar snackbar) : IDialogManager
{
    public Task ShowErrorToast(string title, string message)
    {
        snackbar.Add(new MarkupString($"<strong>{System.Net.WebUtility.HtmlEncode(title)}</strong><br />{System.Net.WebUtility.HtmlEncode(message)}"), Severity.Error);
        return Task.CompletedTask;
    }
}

/*
 * Shows error toasts; DialogManager HTML-encodes both the title and the message.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.DialogComponents.Contracts;

public interface IDialogManager
{
    Task ShowErrorToast(string title, string message);
}

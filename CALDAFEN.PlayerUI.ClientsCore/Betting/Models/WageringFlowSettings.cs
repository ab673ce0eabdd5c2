/*
 * Holds the pending-confirmation timer due time and the path navigated to after success, which
 * defaults to "/my-bets".
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record WageringFlowSettings
{
    public int PendingForConfirmationTimerDueTime { get; set; }
    
    public string NavigateToAfterSuccess { get; set; } = "/my-bets";
}

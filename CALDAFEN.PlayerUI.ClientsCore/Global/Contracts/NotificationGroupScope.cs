/*
 * Group scopes numbered 0 to 3; Leagues is an alias of League.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;

public enum NotificationGroupScope
{
    Event,
    League,
    Sport,
    User,
    Leagues = League
}

/*
 * Auto (0) is the default; Games and Futures are aliases equal to Game and Future.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

public enum FixtureSet
{
    Auto,
    Game,
    Future,
    All,
    Games = Game,
    Futures = Future
}

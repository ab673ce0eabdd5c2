// Stand-in for the backend's SignalR hubs (see README): hubs/events, hubs/wagers and hubs/balance,
// each with the group methods SDK.Core's clients invoke. The server pushes "Notify" with one argument.
using Microsoft.AspNetCore.SignalR;

namespace BackendStandIn;

public abstract class GroupHub : Hub
{
    public static string EventGroup(long id) => $"event:{id}";
    public static string LeagueGroup(long id) => $"league:{id}";
    public static string SportGroup(long id) => $"sport:{id}";
    public static string PlayerGroup(long id) => $"player:{id}";

    /// <summary>
    /// A signed-in connection joins its player's group at once; anonymous connections are allowed.
    /// </summary>
    public override async Task OnConnectedAsync()
    {
        if (int.TryParse(Context.User?.FindFirst("sub")?.Value, out int playerId))
        {
            await Groups.AddToGroupAsync(Context.ConnectionId, PlayerGroup(playerId));
        }
        await base.OnConnectedAsync();
    }

    public Task AddToEventGroup(long id) => Groups.AddToGroupAsync(Context.ConnectionId, EventGroup(id));
    public Task RemoveFromEventGroup(long id) => Groups.RemoveFromGroupAsync(Context.ConnectionId, EventGroup(id));
    public Task AddToLeagueGroup(long id) => Groups.AddToGroupAsync(Context.ConnectionId, LeagueGroup(id));
    public Task RemoveFromLeagueGroup(long id) => Groups.RemoveFromGroupAsync(Context.ConnectionId, LeagueGroup(id));
    public Task AddToSportGroup(long id) => Groups.AddToGroupAsync(Context.ConnectionId, SportGroup(id));
    public Task RemoveFromSportGroup(long id) => Groups.RemoveFromGroupAsync(Context.ConnectionId, SportGroup(id));
    public Task AddToPlayerGroup(long id) => Groups.AddToGroupAsync(Context.ConnectionId, PlayerGroup(id));
    public Task RemoveFromPlayerGroup(long id) => Groups.RemoveFromGroupAsync(Context.ConnectionId, PlayerGroup(id));
}

/// <summary>Pushes changed events (raw prices) to event, league and sport groups.</summary>
public class EventsHub : GroupHub;

/// <summary>Pushes WagerStateNotify[] to player groups.</summary>
public class WagersHub : GroupHub;

/// <summary>Pushes BalanceChangeMessage to player groups.</summary>
public class BalanceHub : GroupHub;

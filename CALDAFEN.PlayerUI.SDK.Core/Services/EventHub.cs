/*
 * Binds the generic hub base to Event messages and EventHubConfiguration without adding behavior,
 * so connection setup, handlers and lifecycle all come from HubBase.
 */
using Microsoft.AspNetCore.SignalR.Client;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    public class EventHub : HubBase<Event, EventHubConfiguration>
    {
        public EventHub(EventHubConfiguration configuration, Contracts.IHubAccessTokenProvider hubAccessTokenProvider) : base(configuration, hubAccessTokenProvider)
        {
        }
    }
}

using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Protocol;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    /// <summary>
    /// This class represents a SignalR hub for providing player balance changes through a player balance bus.
    /// </summary>
    public class PlayerBalanceHub : HubBase<BalanceChangeMessage, PlayerBalanceHubConfiguration>
    {
        /// <summary>
        /// All connection behaviour comes from the base class; this type only fixes the message and
        /// configuration types for balance changes.
        /// </summary>
        public PlayerBalanceHub(PlayerBalanceHubConfiguration configuration, IHubAccessTokenProvider hubAccessTokenProvider)
            : base(configuration, hubAccessTokenProvider)
        { }
    }
}

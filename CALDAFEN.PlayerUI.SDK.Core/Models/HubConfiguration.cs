/*
 * Settings every hub configuration shares: ServerUrl, which is required, the hub Pattern, and
 * connection defaults that each derived record shown keeps unchanged.
 */
namespace CALDAFEN.PlayerUI.SDK.Core.Models;

public abstract record HubConfiguration
{
    public required string ServerUrl { get; set; }
    public string Pattern { get; set; }
    public bool SkipNegotiation { get; set; } = true;
    public int Transports { get; set; } = 1;
    public int StatefulReconnectBufferSize { get; set; } = 1000;
    public int WithServerTimeout { get; set; } = 60;
    public int WithKeepAliveInterval { get; set; } = 30;
}

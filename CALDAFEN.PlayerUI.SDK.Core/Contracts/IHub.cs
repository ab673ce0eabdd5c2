namespace CALDAFEN.PlayerUI.SDK.Core.Contracts;

/// <summary>
/// Represents the add on service specific configuration
/// used to describe the hub configuration provided by the service, like the endpoint
/// that SDK should point to.
/// </summary>
public interface IHubConfigurationProvider
{
    /// <summary>
    /// Gets the hub configuration.
    /// </summary>
    T GetConfiguration<T>() where T : Models.HubConfiguration;
}

/// <summary>
/// Represents the add on service
/// used to return custom instance of the hub. This way every application using the SDK,
/// can use an specific hub instance, for the purpose of the SDK a singleton is the
/// best option, but other implementations are possible
/// </summary>
public interface IHubFactory<T>
{
    /// <summary>
    /// Gets the hub.
    /// </summary>
    IHub<T> GetHub();
}

/// <summary>
/// Represents the add on service specific access token
/// used to return access token from the service. 
/// for the purpose of the SDK:
///  a. we might have this logic as part of the DLL package, but we want to decople that library from SDK
///  b. we might have this as part of the long running process
/// </summary>
public interface IHubAccessTokenProvider
{
    /// <summary>
    /// Gets the access token.
    /// </summary>
    Task<string> GetAccessTokenAsync();
}

/// <summary>
/// Represents the add on hub.
/// </summary>
public interface IHub : IAsyncDisposable
{
    /// <summary>
    /// Gets the hub connection state.
    /// </summary>
    bool IsConnected();
}

/// <summary>
/// Represents the add on generic hub.
/// </summary>
public interface IHub<T> : IHub
{
    /// <summary>
    /// Starts the hub connection.
    /// </summary>
    Task StartAsync(CancellationToken token);
    /// <summary>
    /// Stops the hub connection.
    /// </summary>
    Task StopAsync(CancellationToken token);
    /// <summary>
    /// Registers a hub event handler.
    /// </summary>
    void On(Action<T> handler);
    /// <summary>
    /// Invokes a specific hub action method.
    /// </summary>
    Task InvokeAsync(string action, object value, CancellationToken cancellationToken = default);
    /// <summary>
    /// Represents an event for triggering
    /// the connection closed event in SDK
    /// </summary>
    event EventHandler? ConnectionClosed;
}

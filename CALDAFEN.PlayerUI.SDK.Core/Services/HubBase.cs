/*
 * Wraps one SignalR client connection. The constructor builds it from configuration with
 * MessagePack encoding and a token callback. On subscribes handlers to incoming "Notify" calls
 * carrying TModel, and StartAsync, StopAsync and InvokeAsync drive the connection.
 * ConnectionClosed re-raises the connection's Closed event once a start has succeeded.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    public abstract class HubBase<TModel, TConfiguration> : IHub<TModel> where TConfiguration : HubConfiguration
    {
        private readonly HubConnection? _hubConnection;

        /// <summary>
        /// Starts with an empty subscriber, so it is raised only through the Closed handler that
        /// StartAsync attaches.
        /// </summary>
        public event EventHandler? ConnectionClosed = (s, d) => { };

        public HubBase(TConfiguration configuration, IHubAccessTokenProvider hubAccessTokenProvider)
        {
            var url = new Uri(configuration.ServerUrl + configuration.Pattern);

            _hubConnection = new HubConnectionBuilder()
                .WithUrl(url, options =>
                {
                    options.SkipNegotiation = configuration.SkipNegotiation;
                    // The configured value is cast directly, so it must use the same flag values
                    // as HttpTransportType.
                    options.Transports = (Microsoft.AspNetCore.Http.Connections.HttpTransportType)configuration.Transports;
                    // The method itself is stored rather than a token, so a token is requested
                    // when connecting, not once here.
                    options.AccessTokenProvider = hubAccessTokenProvider.GetAccessTokenAsync;
                })
                .AddMessagePackProtocol()
                .Build();
        }

        public bool IsConnected()
        {
            return _hubConnection?.State == HubConnectionState.Connected;
        }

        public void On(Action<TModel> handler)
        {
            // Each call adds another handler for "Notify" instead of replacing earlier ones.
            _hubConnection?.On("Notify", handler);
        }

        public async Task StartAsync(CancellationToken token)
        {
            if (_hubConnection == null)
            {
                throw new Exception("No connection initialized in this instance of HubBase.");
            }

            await _hubConnection.StartAsync(token);
            // The handler is attached only after a successful start; it is detached first so that
            // a restart still raises ConnectionClosed once per close.
            _hubConnection.Closed -= HubConnection_Closed;
            _hubConnection.Closed += HubConnection_Closed;
        }

        private Task HubConnection_Closed(Exception? arg)
        {
            ConnectionClosed?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task InvokeAsync(string action, object value, CancellationToken cancellationToken = default)
        {
            if (_hubConnection != null)
            {
                return _hubConnection.InvokeAsync(action, value, cancellationToken);
            }
            return Task.CompletedTask;
        }

        public ValueTask DisposeAsync()
        {
            GC.SuppressFinalize(this);

            // With no connection, disposal completes immediately.
            return _hubConnection?.DisposeAsync() ?? ValueTask.CompletedTask;
        }

        public async Task StopAsync(CancellationToken token)
        {
            if (_hubConnection == null)
            {
                throw new Exception("No connection initialized in this instance of HubBase.");
            }

            // Stopping a started connection raises Closed, which reaches ConnectionClosed through
            // the attached handler.
            await _hubConnection.StopAsync(token);
        }
    }
}

/*
 * Stands in for a BetState hub with no network. It always reports itself connected, keeps a single
 * handler from On, and delivers states only when Notify is called. Start, stop, invoke and dispose
 * complete at once.
 */
using System;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    public class MockWagerHub : IHub<BetState>
    {
        private Action<BetState>? _handler;

        public bool IsConnected()
        {
            return true;
        }

        public void On(Action<BetState> handler)
        {
            // A later call replaces the stored handler rather than adding another.
            _handler = handler;
        }

        public async Task StartAsync(CancellationToken token)
        {
            await Task.CompletedTask;
        }

        public void Notify(BetState state)
        {
            // Before On has been called, Notify does nothing.
            _handler?.Invoke(state);
        }

        public async ValueTask DisposeAsync()
        {
            await Task.CompletedTask;
            GC.SuppressFinalize(this);
        }
        public Task InvokeAsync(string action, object value, CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken token)
        {
            return Task.CompletedTask;
        }

        public event EventHandler? ConnectionClosed = (s, d) => { };
    }
}

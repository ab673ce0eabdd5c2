using Bunit;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.UserState.Components;
using CALDAFEN.PlayerUI.Tests.SdkCore;
using CALDAFEN.PlayerUI.Tests.WebClient;
using Microsoft.Extensions.DependencyInjection;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// The services of ClientsCore joined by the web client's start, against the stand-in backend; only the
/// token comes from the test (see Fakes.cs).
/// </summary>
public sealed class ClientsCoreHost : IAsyncDisposable
{
    private readonly BunitContext _context = new();
    private readonly StandInHost _standIn;

    public TestTokenService Tokens { get; } = new();
    public string Root => _standIn.BaseUrl;

    public static async Task<ClientsCoreHost> StartAsync() => new(await StandInHost.StartAsync());

    private ClientsCoreHost(StandInHost standIn)
    {
        _standIn = standIn;
        WebClientJobTests.UseWebClient(_context, standIn, "EventHubConfiguration:ServerUrl", "WagerHubConfiguration:ServerUrl", "PlayerBalanceHubConfiguration:ServerUrl");
        _context.Services.AddSingleton<ITokenService>(Tokens);
    }

    public T Get<T>() where T : notnull => _context.Services.GetRequiredService<T>();

    /// <summary>
    /// Signs a player in at the stand-in; the web client's sign-in state provider loads the
    /// metadata and fills the stores.
    /// </summary>
    public async Task<PlayerMetadata> SignInAsync(string username, string password)
    {
        await _standIn.SignInAsync(username, password);
        Tokens.AccessToken = _standIn.Token;
        _context.Render<UserManagerStateProvider>().WaitForState(() => !Get<IAuthenticationLock>().IsLocked, TimeSpan.FromSeconds(30));
        return Get<IUserService>().User.Metadata;
    }

    /// <summary>
    /// An odd of an event as the event pages show it (markets linked to fixtures and odds).
    /// </summary>
    public async Task<Odd> OddAsync(uint eventId, ulong marketId, OddSide side)
    {
        var manager = await Get<IEventService>().GetEventAsync(eventId);
        var fixture = manager.GetFixture(manager.GetMarkets().Single(market => market.Id == marketId).FixtureId);
        return fixture.Markets!.Single(market => market.Id == marketId).Odds!.Single(odd => odd.Side == side);
    }

    public async ValueTask DisposeAsync()
    {
        await _context.DisposeAsync();
        await _standIn.DisposeAsync();
    }
}

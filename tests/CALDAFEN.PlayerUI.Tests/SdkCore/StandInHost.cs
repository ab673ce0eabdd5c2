using System.Net.Http.Headers;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using CALDAFEN.PlayerUI.SDK.Core.Services;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using BackendStandIn;

namespace CALDAFEN.PlayerUI.Tests.SdkCore;

/// <summary>
/// Starts the backend stand-in in-process on a free 127.0.0.1 port and joins SDK.Core's services to it
/// the way a host does: the ten named clients on one root with a bearer token.
/// </summary>
public sealed class StandInHost : IAsyncDisposable
{
    private readonly WebApplication _app;
    private readonly ServiceProvider _services;

    public string BaseUrl { get; }
    public string? Token { get; private set; }

    private StandInHost(WebApplication app)
    {
        _app = app;
        // Read after the app has started, so the address holds the real port rather than 0; the
        // trailing slash lets relative paths such as "connect/token" append to the base rather
        // than replace its last segment.
        BaseUrl = app.Urls.First() + "/";
        var services = new ServiceCollection();
        services.AddLogging();
        // Every public field of HttpClientsConstants is taken as a client name; a field whose
        // value is not a string would fail this cast.
        foreach (string name in typeof(HttpClientsConstants).GetFields().Select(f => (string)f.GetValue(null)!))
        {
            services.AddHttpClient(name, client => client.BaseAddress = new Uri(BaseUrl))
                .AddHttpMessageHandler(() => new BearerHandler(this));
        }
        services.AddTransient<IPlayerMetadataService<PlayerMetadata>, PlayerMetadataService>();
        services.AddTransient<IPlayerHistoryService, PlayerHistoryService>();
        services.AddTransient<IWageringService<CreateWagerRequest[]>, WageringService>();
        _services = services.BuildServiceProvider();
    }

    public static async Task<StandInHost> StartAsync()
    {
        WebApplication app = StandIn.Build(["--urls=http://127.0.0.1:0", $"--contentRoot={AppContext.BaseDirectory}", "--Logging:LogLevel:Default=Warning"]);
        await app.StartAsync();
        return new StandInHost(app);
    }

    public T Get<T>() where T : notnull => _services.GetRequiredService<T>();

    /// <summary>Signs in at the sign-in stand-in's token endpoint; later calls carry the token.</summary>
    public async Task SignInAsync(string username, string password)
    {
        using var client = new HttpClient { BaseAddress = new Uri(BaseUrl) };
        HttpResponseMessage response = await client.PostAsync("connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = username, ["password"] = password
        }));
        response.EnsureSuccessStatusCode();
        // GetProperty throws if the response has no access_token; a JSON null leaves Token null,
        // and then no header is added.
        Token = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("access_token").GetString();
    }

    public async Task<HttpResponseMessage> PostAsync(string url, object body)
    {
        using var client = new HttpClient { BaseAddress = new Uri(BaseUrl) };
        // Sent on a plain client without BearerHandler, so these posts carry no token.
        return await client.PostAsync(url, new StringContent(JsonSerializer.Serialize(body), System.Text.Encoding.UTF8, "application/json"));
    }

    public async ValueTask DisposeAsync()
    {
        await _services.DisposeAsync();
        await _app.StopAsync();
        await _app.DisposeAsync();
    }

    private sealed class BearerHandler(StandInHost host) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Before any sign-in, requests go out with no Authorization header.
            if (host.Token is not null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", host.Token);
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}

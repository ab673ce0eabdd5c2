using System.Net.Http.Json;
using System.Text.Json;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

// Minimal stand-ins for the host's (web client's) implementations, for the tests only.

public sealed class TestTokenService : ITokenService
{
    public string? AccessToken { get; set; }
    public int RefreshCount { get; private set; }
    public int LogoutRequests { get; private set; }
    public Func<Task<string?>>? Refresher { get; set; }

    public Task<string?> GetAccessTokenAsync(CancellationToken cancellationToken = default) => Task.FromResult(AccessToken);

    public async Task<bool> RefreshTokenAsync(CancellationToken cancellationToken)
    {
        RefreshCount++;
        if (Refresher is null) return false;
        AccessToken = await Refresher();
        return AccessToken is not null;
    }

    public void RequestInvalidSessionLogout() => LogoutRequests++;

    /// <summary>Password grant against the sign-in stand-in; returns the access token.</summary>
    public static async Task<string> SignInAsync(string root, string username, string password)
    {
        using var http = new HttpClient { BaseAddress = new Uri(root) };
        var response = await http.PostAsync("connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = username, ["password"] = password
        }));
        response.EnsureSuccessStatusCode();
        var json = await response.Content.ReadFromJsonAsync<JsonElement>();
        return json.GetProperty("access_token").GetString()!;
    }
}

public sealed class TestUserService : IUserService
{
    public User User { get; set; } = null!;
    public UserSettings UserSettings { get; set; } = new();
    public bool IsAuthenticated { get; private set; }
    public event EventHandler<bool> UserLogStatusChanged = delegate { };
    public event EventHandler SettingsChanged = delegate { };

    public void Login() { }
    public Task LogoutAsync() { SetState(new AuthState()); return Task.CompletedTask; }
    public string GetFullName() => $"{User?.Name} {User?.LastName}".Trim();

    public void SetState(AuthState authenticationState)
    {
        User = authenticationState.LoggedUser!;
        UserSettings = authenticationState.UserSettings;
        IsAuthenticated = authenticationState.IsAuthenticated;
        UserLogStatusChanged(this, IsAuthenticated);
        SettingsChanged(this, EventArgs.Empty);
    }
}

public sealed class TestAuthenticationLock : IAuthenticationLock
{
    public bool IsLocked { get; private set; }
    public event EventHandler Locked = delegate { };
    public event EventHandler Unlocked = delegate { };
    public void Lock() { IsLocked = true; Locked(this, EventArgs.Empty); }
    public void Unlock() { IsLocked = false; Unlocked(this, EventArgs.Empty); }
}

public sealed class TestSecureStorage : ISecureStorageService
{
    private readonly Dictionary<string, string> _values = [];

    public Task SetValueAsync<T>(string key, T value) { _values[key] = JsonSerializer.Serialize(value); return Task.CompletedTask; }
    public Task<T?> GetValueAsync<T>(string key) =>
        Task.FromResult(_values.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : default);
    public async Task<T?> GetOrCreateAsync<T>(string key, Func<Task<T>> valueFactory)
    {
        if (_values.ContainsKey(key)) return await GetValueAsync<T>(key);
        var value = await valueFactory();
        await SetValueAsync(key, value);
        return value;
    }
    public Task RemoveValueAsync(string key) { _values.Remove(key); return Task.CompletedTask; }
    public async Task<T?> PopValueAsync<T>(string key) { var value = await GetValueAsync<T>(key); _values.Remove(key); return value; }
}

public sealed class TestNavigationManager : NavigationManager
{
    public TestNavigationManager() => Initialize("http://127.0.0.1:5090/", "http://127.0.0.1:5090/");
    protected override void NavigateToCore(string uri, NavigationOptions options) { }
    public override void Refresh(bool forceReload = false) { }
}

public sealed class TestHubConfigurationProvider(IServiceProvider services) : IHubConfigurationProvider
{
    public T GetConfiguration<T>() where T : HubConfiguration =>
        ((IOptions<T>)services.GetService(typeof(IOptions<T>))!).Value;
}

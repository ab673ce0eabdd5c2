using System.Text;
using System.Text.Json;

namespace CALDAFEN.PlayerUI.ClientsCore.UserState.Services;

/// <summary>
/// The claims the client reads from the sign-in token's payload (sub, name, agent, exp); the
/// signature is checked by the server only.
/// </summary>
public record TokenClaims(int PlayerId, string Name, int AgentId, DateTimeOffset Expires)
{
    public bool IsExpired => Expires <= DateTimeOffset.UtcNow;

    /// <summary>
    /// Null when the token is not a JWT with these claims.
    /// </summary>
    public static TokenClaims? Read(string? token)
    {
        var parts = token?.Split('.');
        if (parts is not { Length: 3 })
            return null;

        try
        {
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            using var json = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            var claims = json.RootElement;

            return new TokenClaims(
                int.Parse(claims.GetProperty("sub").GetString()!),
                claims.TryGetProperty("name", out var name) ? name.GetString() ?? "" : "",
                claims.TryGetProperty("agent", out var agent) ? ReadInt(agent) : 0,
                DateTimeOffset.FromUnixTimeSeconds(claims.GetProperty("exp").GetInt64()));
        }
        catch (Exception e) when (e is FormatException or JsonException or KeyNotFoundException or InvalidOperationException)
        {
            return null;
        }
    }

    private static int ReadInt(JsonElement element) =>
        element.ValueKind == JsonValueKind.Number ? element.GetInt32() : int.Parse(element.GetString()!);
}

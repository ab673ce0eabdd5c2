// Stand-in for the sign-in service (see README): a known player's username and password give an
// HS256 JWT (sub = player id, name = login name, agent = agent id) that the backend stand-in reads
// the player from. Browser flow at connect/authorize, API flow at connect/token.
using System.Net;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace BackendStandIn;

public class SignIn(SymmetricSecurityKey key, int lifetimeSeconds)
{
    public int Lifetime => lifetimeSeconds;

    public string Issue(PlayerData player) => new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
    {
        Claims = new Dictionary<string, object>
        {
            ["sub"] = player.Metadata.PlayerId.ToString(),
            ["name"] = player.Metadata.PlayerName,
            ["agent"] = player.Metadata.AgentId
        },
        Expires = DateTime.UtcNow.AddSeconds(lifetimeSeconds),
        SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256)
    });

    private static PlayerData? Check(Store store, string? username, string? password)
    {
        lock (store.Lock)
        {
            PlayerData? player = store.Player(username ?? "");
            return player is not null && player.Password == password ? player : null;
        }
    }

    public static void Map(WebApplication app)
    {
        app.MapGet("connect/authorize", (string? redirect_uri, string? state) => Form(redirect_uri, state, null));

        app.MapPost("connect/authorize", async (HttpRequest request, Store store, SignIn signIn) =>
        {
            IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
            string redirect = form["redirect_uri"].ToString(), state = form["state"].ToString();
            PlayerData? player = Check(store, form["username"], form["password"]);
            if (player is null)
            {
                return Form(redirect, state, "Invalid username or password.");
            }
            return Results.Redirect($"{redirect}#access_token={signIn.Issue(player)}&token_type=Bearer" +
                $"&expires_in={signIn.Lifetime}&state={Uri.EscapeDataString(state)}");
        });

        app.MapPost("connect/token", async (HttpRequest request, Store store, SignIn signIn) =>
        {
            IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
            if (form["grant_type"] != "password")
            {
                return StandIn.Send(new { error = "unsupported_grant_type" }, StatusCodes.Status400BadRequest);
            }
            PlayerData? player = Check(store, form["username"], form["password"]);
            return player is null
                ? StandIn.Send(new { error = "invalid_grant" }, StatusCodes.Status400BadRequest)
                : StandIn.Send(new { access_token = signIn.Issue(player), token_type = "Bearer", expires_in = signIn.Lifetime });
        });
    }


    private static IResult Form(string? redirectUri, string? state, string? message) => Results.Content(
        $"""
        <!DOCTYPE html>
        <html><head><title>Sign in</title></head><body>
        <form method="post" action="authorize">
        {(message is null ? "" : $"<p>{WebUtility.HtmlEncode(message)}</p>")}
        <input type="hidden" name="redirect_uri" value="{WebUtility.HtmlEncode(redirectUri)}" />
        <input type="hidden" name="state" value="{WebUtility.HtmlEncode(state)}" />
        <label>Username <input name="username" /></label>
        <label>Password <input name="password" type="password" /></label>
        <button type="submit">Sign in</button>
        </form></body></html>
        """, "text/html");
}

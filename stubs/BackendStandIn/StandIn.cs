// Stand-in for the betting backend and the sign-in service (see README): one ASP.NET Core app that
// serves the HTTP routes and SignalR hubs SDK.Core calls, on 127.0.0.1 at the port of its settings' Urls.
// Start: dotnet run --project stubs/BackendStandIn
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;
using CALDAFEN.PRIVETIX.Engine.Service.Extensions;

namespace BackendStandIn;

public static class StandIn
{
    /// <summary>
    /// PascalCase names and numeric enums: the one shape every reader in SDK.Core accepts (the wager
    /// answer is read case-sensitively).
    /// </summary>
    public static readonly JsonSerializerOptions Json = new();

    public static WebApplication Build(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        IConfiguration config = builder.Configuration;
        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(config["SignIn:Key"]!));

        builder.Services.AddSingleton(new Store(Path.Combine(AppContext.BaseDirectory, config["DataFile"] ?? "data.json")));
        builder.Services.AddSingleton(new SignIn(key, config.GetValue("SignIn:TokenLifetimeSeconds", 3600)));
        builder.Services.AddPRIVETIXEngineServices().AddSingleton<Pricing>();
        builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
        {
            options.MapInboundClaims = false;
            options.TokenValidationParameters = new TokenValidationParameters
            {
                IssuerSigningKey = key,
                ValidateIssuer = false,
                ValidateAudience = false,
                ClockSkew = TimeSpan.Zero
            };
            // Browsers can't set headers on WebSockets, so hubs also take the token from the query.
            options.Events = new JwtBearerEvents
            {
                OnMessageReceived = context =>
                {
                    if (context.Request.Query.TryGetValue("access_token", out var token))
                    {
                        context.Token = token;
                    }
                    return Task.CompletedTask;
                }
            };
        });
        builder.Services.AddAuthorization();
        builder.Services.AddCors(options => options.AddDefaultPolicy(policy => policy
            .WithOrigins(config.GetSection("Cors:Origins").Get<string[]>() ?? [])
            .WithMethods("GET", "POST", "PUT")
            .WithHeaders("Authorization", "Content-Type", "g-recaptcha-response")));
        builder.Services.AddSignalR().AddMessagePackProtocol();

        WebApplication app = builder.Build();
        app.UseCors();
        app.UseAuthentication();
        app.UseAuthorization();

        SignIn.Map(app);
        EventRoutes.Map(app);
        RouteGroupBuilder player = app.MapGroup("").RequireAuthorization();
        PlayerRoutes.Map(app, player);
        WagerRoutes.Map(player);
        app.MapHub<EventsHub>("hubs/events");
        app.MapHub<WagersHub>("hubs/wagers");
        app.MapHub<BalanceHub>("hubs/balance");
        return app;
    }

    /// <summary>
    /// Serializes at once, so callers can do it inside the store's lock.
    /// </summary>
    public static IResult Send(object? value, int statusCode = StatusCodes.Status200OK) =>
        Results.Text(JsonSerializer.Serialize(value, Json), "application/json", Encoding.UTF8, statusCode);

    /// <summary>
    /// Runs the handler for the player the bearer token names, under the store's lock.
    /// </summary>
    public static IResult ForPlayer(this HttpContext context, Store store, Func<PlayerData, IResult> handler)
    {
        lock (store.Lock)
        {
            PlayerData? player = context.Player(store);
            return player is null ? Results.Unauthorized() : handler(player);
        }
    }

    public static PlayerData? Player(this HttpContext context, Store store) =>
        int.TryParse(context.User.FindFirst("sub")?.Value, out int id) ? store.Player(id) : null;
}

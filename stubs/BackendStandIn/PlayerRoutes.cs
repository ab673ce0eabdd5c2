// Stand-in for the backend's player routes (see README): history, open bets, balance, metadata,
// messages, password/settings updates, sign-up, third-party logins and captcha, and a plain page at
// the launch URLs the logins build. Player routes read the player from the bearer token; default
// metadata, sign-up, captcha and the launch page are anonymous.
using System.Net;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace BackendStandIn;

public static class PlayerRoutes
{
    /// <summary>Route, service name in the data file, name in the permission error.</summary>
    private static readonly (string Route, string Service, string Name)[] Logins =
    [
        ("loginLiveBetting", "LiveBetting", "Live Betting"),
        ("loginLiveCasino", "LiveCasino", "Live Casino"),
        ("loginLotto", "Lotto", "Lotto"),
        ("loginPropBuilder", "PropBuilder", "Prop Builder"),
        ("loginRaceBook", "RaceBook", "Race"),
        ("loginCashierFernando", "Cashier", "Cashier"),
        ("loginCasinoBSG", "CasinoBSG", "Casino"),
        ("loginVirtualCasino", "VirtualCasino", "Virtual Casino")
    ];

    public static void Map(WebApplication app, RouteGroupBuilder player)
    {
        player.MapGet("GetPlayerHistory", (HttpContext c, Store s, string? startDate, string? endDate, int? page, int? recordsByPage) =>
            c.ForPlayer(s, p =>
            {
                DateTime from = DateTime.TryParse(startDate, out DateTime f) ? f : DateTime.MinValue;
                DateTime to = DateTime.TryParse(endDate, out DateTime t) ? t.Date.AddDays(1) : DateTime.MaxValue;
                var wagers = p.History.Where(w => w.PlacedDate >= from && w.PlacedDate < to).OrderByDescending(w => w.PlacedDate).ToList();
                int size = recordsByPage > 0 ? recordsByPage.Value : Math.Max(wagers.Count, 1);
                return StandIn.Send(new PlayerHistoryBet
                {
                    Id = p.Metadata.PlayerId,
                    TotalRecords = wagers.Count,
                    TotalRisk = wagers.Sum(w => w.Risk),
                    TotalWin = wagers.Where(w => w.Result == "Win").Sum(w => w.Win),
                    TotalAmount = wagers.Sum(w => w.Amount),
                    Wagers = wagers.Skip((page ?? 0) * size).Take(size).ToList(),
                    Transactions = p.Transactions.Where(x => x.Date >= from && x.Date < to).OrderByDescending(x => x.Date).ToList()
                });
            }));

        player.MapGet("GetPlayerOpenBets", (HttpContext c, Store s) => c.ForPlayer(s, p => StandIn.Send(p.OpenBets)));

        // An open spot is a detail with no game yet, as the client counts them.
        player.MapGet("GetPlayerOpenBetsWithOpenSpot", (HttpContext c, Store s) => c.ForPlayer(s, p =>
            StandIn.Send(p.OpenBets.Where(b => b.BetDetails?.Any(d => d.IdGame == 0 && d.IdSport != "RBL") == true))));

        player.MapGet("GetPlayerOpenBetsLotto", (HttpContext c, Store s, int? page, int? recordsByPage) => c.ForPlayer(s, p =>
        {
            int size = recordsByPage > 0 ? recordsByPage.Value : Math.Max(p.OpenLottos.Count, 1);
            return StandIn.Send(new PlayerOpenBetsLotto
            {
                Total = p.OpenLottos.Count,
                OpenBetsLotto = p.OpenLottos.Skip((page ?? 0) * size).Take(size).ToList()
            });
        }));

        player.MapGet("GetPlayerBalanceByPlayerId", (HttpContext c, Store s) => c.ForPlayer(s, p => StandIn.Send(p.Balance)));

        app.MapGet("GetDefaultMetadata", (Store s) =>
        {
            lock (s.Lock)
            {
                return StandIn.Send(s.Data.Default);
            }
        });

        player.MapGet("GetPlayerMetadataByPlayerId", (HttpContext c, Store s) => c.ForPlayer(s, p => StandIn.Send(p.Metadata)));

        player.MapPost("GetPlayersMetadatasByPlayersIds", (HttpContext c, Store s, [FromBody] int[] ids) => c.ForPlayer(s, _ =>
            StandIn.Send(ids.Select(s.Player).OfType<PlayerData>().Select(p => p.Metadata))));

        player.MapGet("GetPlayerMessagesByPlayerId", (HttpContext c, Store s) => c.ForPlayer(s, p => StandIn.Send(p.Messages)));

        player.MapPut("UpdatePasswordByPlayer", (HttpContext c, Store s, UpdatePasswordRequest request) => c.ForPlayer(s, p =>
        {
            if (request.OldPassword != p.Password)
            {
                return Refuse(1, "The current password is not correct.");
            }
            if (string.IsNullOrEmpty(request.NewPassword) || request.NewPassword != request.ConfirmPassword)
            {
                return Refuse(2, "The new password is empty or does not match its confirmation.");
            }
            p.Password = request.NewPassword;
            return StandIn.Send(new MetadataResponse { Code = 0, Info = "The password was updated." });
        }));

        player.MapPut("UpdateDataByPlayer", (HttpContext c, Store s, UpdateSettingsRequest request) => c.ForPlayer(s, p =>
        {
            string? language = null;
            if (request.LanguageId is int languageId && !s.Data.Languages.TryGetValue(languageId, out language))
            {
                return Refuse(3, "The language is not offered.");
            }
            p.Metadata.TimeZoneId = request.TimeZoneId;
            p.Metadata.LineStyle = request.LineStyle;
            p.Metadata.Language = language ?? p.Metadata.Language;
            return StandIn.Send(new MetadataResponse { Code = 0, Info = "The settings were updated." });
        }));

        // The new player signs in with Key as login name (the e-mail when Key is empty) and gets the
        // default profile, wager types and wager range; the answer is that login name as plain text.
        app.MapPost("CreatePlayer", (HttpContext c, Store s, CreatePlayerRequest request) =>
        {
            if (!Captcha(c.Request.Headers["g-recaptcha-response"]))
            {
                return Refuse(4, "The captcha is not valid.");
            }
            string login = string.IsNullOrWhiteSpace(request.Key) ? request.Email : request.Key;
            lock (s.Lock)
            {
                if (string.IsNullOrWhiteSpace(login) || string.IsNullOrEmpty(request.Password) || string.IsNullOrWhiteSpace(request.Name))
                {
                    return Refuse(5, "The name, login and password are required.");
                }
                if (s.Player(login) is not null)
                {
                    return Refuse(6, "The player already exists.");
                }
                if (!s.Data.Currencies.TryGetValue(request.IdCurrency, out string? currency))
                {
                    return Refuse(7, "The currency is not offered.");
                }
                int id = s.Data.Players.Max(p => p.Metadata.PlayerId) + 1;
                DefaultProfileOptionsDto defaults = s.Data.Default!;
                s.Data.Players.Add(new PlayerData
                {
                    Password = request.Password,
                    Metadata = new PlayerMetadata
                    {
                        PlayerId = id, AgentId = s.Data.DefaultAgentId, PlayerName = login, Name = request.Name,
                        LastName = request.LastName, Currency = currency, Language = s.Data.Languages.Values.First(),
                        LineStyle = 'E', MinWager = defaults.MinWager, MaxWager = defaults.MaxWager,
                        LineProfile = defaults.Profile, BetType = defaults.WagersTypes
                    },
                    Balance = new PlayerBalance { PlayerId = id, Currency = currency }
                });
                return Results.Text(login, "text/plain");
            }
        });

        foreach ((string route, string service, string name) in Logins)
        {
            player.MapGet(route, (HttpContext c, Store s, IConfiguration config) => c.ForPlayer(s, p =>
            {
                if (!p.Services.Contains(service))
                {
                    return StandIn.Send($"The player does not have permission to access the {name}.", StatusCodes.Status400BadRequest);
                }
                // The launch URL carries the player and whatever the client passed on (siteKey, clientId);
                // a relative ThirdPartyBaseUrl is taken from this server's own address.
                string url = $"{new Uri(new Uri($"{c.Request.Scheme}://{c.Request.Host}/"), config["ThirdPartyBaseUrl"])}{service}?playerId={p.Metadata.PlayerId}" +
                    $"&login={Uri.EscapeDataString(p.Metadata.PlayerName)}&currency={p.Metadata.Currency}" +
                    string.Concat(c.Request.Query.Where(q => q.Key != "playerId").Select(q => $"&{q.Key}={Uri.EscapeDataString(q.Value.ToString())}"));
                return service == "VirtualCasino"
                    ? StandIn.Send(new VirtualCasinoUrl { UrlDesktop = url + "&device=desktop", UrlMobile = url + "&device=mobile" })
                    : StandIn.Send(url);
            }));
        }

        // The services themselves can't be had: a launch URL opens a page naming its service and
        // the player and values it was built with.
        app.MapGet("launch/{service}", (string service, HttpContext c) => Logins.Any(l => l.Service == service)
            ? Results.Content($"<!DOCTYPE html><html><body><h1>{WebUtility.HtmlEncode(service)}</h1><ul>" +
                string.Concat(c.Request.Query.Select(q => $"<li>{WebUtility.HtmlEncode(q.Key)}: {WebUtility.HtmlEncode(q.Value.ToString())}</li>")) +
                "</ul></body></html>", "text/html")
            : Results.NotFound());

        player.MapGet("logout", (HttpContext c, Store s) => c.ForPlayer(s, _ => StandIn.Send(true)));

        app.MapPost("reCaptcha", ([FromBody(EmptyBodyBehavior = EmptyBodyBehavior.Allow)] string? token) => StandIn.Send(Captcha(token)));
    }

    /// <summary>
    /// No captcha service can be reached from here, so any non-empty token passes.
    /// </summary>
    private static bool Captcha(string? token) => !string.IsNullOrWhiteSpace(token);

    private static IResult Refuse(int code, string info) =>
        StandIn.Send(new MetadataResponse { Code = code, Info = info }, StatusCodes.Status400BadRequest);
}

using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MudBlazor;
using CALDAFEN.PlayerUI.ClientsCore.AccountComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.BetslipComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.BettingComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.UserState.Components;
using CALDAFEN.PlayerUI.Tests.SdkCore;
using CALDAFEN.PlayerUI.WebClient;
using Sdk = CALDAFEN.PlayerUI.SDK;

namespace CALDAFEN.PlayerUI.Tests.WebClient.Betslip;

/// <summary>
/// The bet slip with the program's own registrations against a fresh backend stand-in per test:
/// odds picked as the fixtures pick them, amounts typed in the slip, bets placed with its button,
/// the wager hub's report handled by the notification provider.
/// </summary>
public sealed class BetslipJobTests : IAsyncLifetime
{
    /// <summary>
    /// The upper bound for every render wait and for UntilAsync's polling.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
    private readonly BunitContext _context = new();
    private StandInHost _standIn = null!;
    private IRenderedComponent<BetSlip> _slip = null!;

    public async Task InitializeAsync()
    {
        _standIn = await StandInHost.StartAsync();
        // The three hub server address keys and the wagering flow timer are given to UseWebClient;
        // the timer setting governs the bets that later show as pending confirmation.
        WebClientJobTests.UseWebClient(_context, _standIn, ["EventHubConfiguration:ServerUrl", "WagerHubConfiguration:ServerUrl", "PlayerBalanceHubConfiguration:ServerUrl"], new() { ["WageringFlowSettings:PendingForConfirmationTimerDueTime"] = "1000" });

        await _standIn.SignInAsync("player1", "pass1");
        // The token goes in the URL fragment, the way a sign-in redirect returns it, with state
        // "/" encoded as %2F.
        _context.Services.GetRequiredService<NavigationManager>().NavigateTo($"/#access_token={_standIn.Token}&token_type=Bearer&state=%2F");
        // The slip is rendered only after the authentication lock is released, so it starts signed
        // in as player1.
        _context.Render<UserManagerStateProvider>().WaitForState(() => !Get<IAuthenticationLock>().IsLocked, Wait);
        // MudBlazor's select and popover components need a popover provider in the render tree.
        _context.Render<MudPopoverProvider>();
        _slip = _context.Render<BetSlip>();
    }

    public async Task DisposeAsync()
    {
        await _context.DisposeAsync();
        await _standIn.DisposeAsync();
    }

    private T Get<T>() where T : notnull => _context.Services.GetRequiredService<T>();

    /// <summary>
    /// What a fixture's odd does when clicked.
    /// </summary>
    private async Task PickAsync(uint eventId, ulong marketId, OddSide side)
    {
        // Single throws unless the event has exactly one fixture for period 0, and one market with
        // that id holding one odd on that side.
        var fixture = (await Get<IEventService>().GetEventAsync(eventId)).GetFixturesForPeriod(0).Single();
        var odd = fixture.Markets!.Single(market => market.Id == marketId).Odds!.Single(odd => odd.Side == side);
        // Run on the renderer's dispatcher because the slip re-renders in response to the push.
        await _slip.InvokeAsync(() => Get<IOddMovementService>().PushOdd(odd));
    }

    /// <summary>
    /// The chip's text must match the kind exactly, for example "Round robin".
    /// </summary>
    private void Show(string kind) => _slip.FindAll(".betslip-kinds .mud-chip").Single(chip => chip.TextContent == kind).Click();

    /// <summary>
    /// Change raises the change event, which is when the slip recomputes the linked amount.
    /// </summary>
    private static void Type(AngleSharp.Dom.IElement input, string amount) => input.Change(amount);

    /// <summary>
    /// Whitespace runs are collapsed to single spaces so text spread over several elements compares
    /// as one line.
    /// </summary>
    private string Text(string selector) => Regex.Replace(_slip.Find(selector).TextContent, @"\s+", " ").Trim();

    private void Place() => _slip.Find(".place-bets-button").Click();

    /// <summary>
    /// For what follows no render of the slip (the report of a wager comes from the hub).
    /// </summary>
    private static async Task UntilAsync(Func<bool> condition)
    {
        // Polls every 100 ms until the condition holds or 30 s have passed; the final assertion
        // turns a timeout into a failure.
        for (var waited = TimeSpan.Zero; !condition() && waited < Wait; waited += TimeSpan.FromMilliseconds(100))
            await Task.Delay(100);
        Assert.True(condition());
    }

    private void ConnectWageringHub()
    {
        // Rendering the provider starts the hub connection; the early return keeps a second call
        // in one test from rendering a second provider.
        if (_context.Services.GetRequiredService<IPushNotificationReceiver<Sdk.DTO.Models.WagerStateNotify[]>>().IsConnected)
            return;
        _context.Render<WageringNotificationProvider>()
            .WaitForState(() => Get<IPushNotificationReceiver<Sdk.DTO.Models.WagerStateNotify[]>>().IsConnected, Wait);
    }

    private async Task<List<Sdk.DTO.Models.OpenBet>> OpenBetsAsync() =>
        await _standIn.Get<Sdk.Core.Contracts.IPlayerHistoryService>().GetPlayerOpenBets(1001);

    /// <summary>
    /// Places the slip's valid bets with the hub connected and waits for the accepted ones to be
    /// reported: they leave the slip and the player is taken to their bets.
    /// </summary>
    private async Task<List<Sdk.DTO.Models.OpenBet>> PlaceAndWaitAsync(int newBets)
    {
        var before = (await OpenBetsAsync()).Count;
        ConnectWageringHub();
        // Waits until the button is enabled, since a click on a disabled button places nothing.
        _slip.WaitForAssertion(() => Assert.False(_slip.Find(".place-bets-button").HasAttribute("disabled")), Wait);
        Place();
        await UntilAsync(() => Get<NavigationManager>().Uri.EndsWith("/my-bets"));
        var openBets = await OpenBetsAsync();
        Assert.Equal(before + newBets, openBets.Count);
        return openBets[before..];
    }

    [Fact]
    public async Task Straights_from_a_typed_risk_and_a_typed_to_win_are_placed_and_the_balance_push_lowers_the_header()
    {
        var header = _context.Render<Header>();
        _context.Render<PlayerBalanceHubConnector>();
        // The player balance starts at 1,000.00.
        header.WaitForAssertion(() => Assert.Contains("1,000.00 USD", header.Find(".player-balance").TextContent), Wait);
        await PickAsync(1001, 100102, OddSide.Away);
        await PickAsync(1002, 100202, OddSide.Away);

        var bets = _slip.FindAll(".straight-bet");
        Type(bets[0].QuerySelector(".risk input")!, "110");
        // Looked up again because the first change re-rendered the slip and replaced its elements.
        Type(_slip.FindAll(".straight-bet")[1].QuerySelector(".to-win input")!, "50");

        bets = _slip.FindAll(".straight-bet");
        // 110 at -120 wins 110 × 100 / 120 = 91.67.
        Assert.Equal("91.67", bets[0].QuerySelector(".to-win input")!.GetAttribute("value"));
        // Typing a to-win amount works backwards: 50 at -120 needs 50 × 120 / 100 = 60.
        Assert.Equal("60", bets[1].QuerySelector(".risk input")!.GetAttribute("value"));
        _slip.WaitForAssertion(() => Assert.Contains("Total risk: 170.00", Text(".place-bets-totals")), Wait);
        var placed = await PlaceAndWaitAsync(2);
        Assert.Equal([(110f, 91.67f), (60f, 50f)], placed.Select(bet => (bet.RiskAmount, bet.WinAmount)));
        // Accepted bets leave the slip, which falls back to its empty prompt.
        Assert.Contains("Pick odds", Text(".betslip"));
        // The balance push lowers the header by the total risk: 1,000 − 170 = 830.
        header.WaitForAssertion(() => Assert.Contains("830.00 USD", header.Find(".player-balance").TextContent), Wait);
        var myBets = _context.Render<CALDAFEN.PlayerUI.WebClient.Pages.MyBets>();
        myBets.WaitForAssertion(() => Assert.Contains("New York Giants +6.5 -120", myBets.Markup), Wait);
    }

    [Fact]
    public async Task Two_picks_are_placed_as_a_parlay()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        await PickAsync(1002, 100202, OddSide.Away);
        Show("Parlay");

        Type(_slip.Find(".parlay-bet .risk input"), "10");

        // Each -120 leg pays 1 + 100/120 = 1.8333 in decimal, so 10 × (1.8333 × 1.8333 − 1) =
        // 23.61.
        Assert.Equal("23.61", _slip.Find(".parlay-bet .to-win input").GetAttribute("value"));
        var parlay = Assert.Single(await PlaceAndWaitAsync(1));
        // BetDetails holds one entry per leg, here two.
        Assert.Equal(("Parlay", 10f, 23.61f, 2), (parlay.HeaderDescription, parlay.RiskAmount, parlay.WinAmount, parlay.BetDetails!.Length));
    }

    [Fact]
    public async Task A_parlay_the_criteria_refuse_shows_why()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        await PickAsync(1001, 100102, OddSide.Home);
        await PickAsync(1001, 100101, OddSide.Away);
        Show("Parlay");

        var refused = _slip.FindAll(".parlay-refused").Select(element => element.TextContent).ToList();
        // Three picks give two refusals: both sides of market 100102, and that spread combined
        // with the moneyline 100101 of the same event.
        Assert.Equal(2, refused.Count);
        Assert.Contains("Dallas Cowboys", refused[0]);
        Assert.Contains("Both sides of one market cannot be combined.", refused[0]);
        Assert.Contains("The spread and the moneyline of one game cannot be combined.", refused[1]);
    }

    [Fact]
    public async Task Two_football_sides_are_placed_as_a_six_point_teaser()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        await PickAsync(1002, 100202, OddSide.Away);
        Show("Teaser");

        var options = _slip.FindComponent<MudSelect<BetType>>();
        var option = Get<CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts.ITeaserService>().GetTeaserOptions().Single(option => option.NumTeams == 2);
        // The two-team option is set through the select's ValueChanged, not by opening its menu.
        await _slip.InvokeAsync(() => options.Instance.ValueChanged.InvokeAsync(option));
        // Each teased pick shows its own teaser points.
        Assert.Equal(2, _slip.FindAll(".pick-teaser-points").Count);
        Type(_slip.Find(".teaser-slip .risk input"), "110");

        // 110 to win 100 is a payout at -110.
        Assert.Equal("100", _slip.Find(".teaser-slip .to-win input").GetAttribute("value"));
        // Saved as placed, before the wager hub reports on it; written as the web client's storage writes.
        var saving = Task.CompletedTask;
        // The handler keeps the save's task in a local so the test can await it once placement has
        // finished.
        Get<IBettingService>().BetsPlaced += (_, _) => saving = Get<IStorageSyncCoordinator>().SavePendingAsync();
        var teaser = Assert.Single(await PlaceAndWaitAsync(1));
        Assert.Equal(("Teaser", 110f, 100f), (teaser.HeaderDescription, teaser.RiskAmount, teaser.WinAmount));
        await saving;
        // The pending bets are stored under the player's id, 1001.
        var saved = await Get<ISecureStorageService>().GetValueAsync<object>("pending_bets_1001");
        var json = JsonSerializer.Serialize(saved, Constants.BasicJsonSerializerOptions);
        Assert.Equal(1, JsonDocument.Parse(json).RootElement.GetProperty("teaserBets")[0].GetProperty("teaserOdds").GetArrayLength());
        // Serializing, reading back into the stored object's runtime type and serializing again
        // must give the same text, so a reload loses nothing.
        Assert.Equal(json, JsonSerializer.Serialize(JsonSerializer.Deserialize(json, saved!.GetType(), Constants.BasicJsonSerializerOptions), Constants.BasicJsonSerializerOptions));
    }

    [Fact]
    public async Task Three_picks_are_placed_as_a_round_robin_by_twos()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        await PickAsync(1002, 100202, OddSide.Away);
        await PickAsync(1001, 100103, OddSide.Over);
        Show("Round robin");

        // Three picks taken two at a time give 3 parlays.
        Assert.Contains("By 2s: 3 parlays", Text(".round-robin-bet"));
        Type(_slip.Find(".round-robin-bet .risk input"), "10");

        // 3 × 10 = 30 at risk; to win is 23.61 for the two -120 legs plus 25.00 for each pair of a
        // -120 leg with the Over, consistent with the Over at -110: 10 × (1.8333 × 1.9091 − 1) =
        // 25.00.
        _slip.WaitForAssertion(() => Assert.Contains("Total risk: 30.00 Total to win: 73.61", Text(".place-bets-totals")), Wait);
        var roundRobin = Assert.Single(await PlaceAndWaitAsync(1));
        Assert.Equal(("Round Robin", 30f, 73.61f, 3), (roundRobin.HeaderDescription, roundRobin.RiskAmount, roundRobin.WinAmount, roundRobin.BetDetails!.Length));
    }

    [Fact]
    public async Task Two_picks_are_placed_as_an_if_win_bet()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        await PickAsync(1002, 100202, OddSide.Away);
        Show("If bet");

        foreach (var index in new[] { 0, 1 })
            Type(_slip.FindAll(".if-bet .risk input")[index], "110");

        // The risk counts 110 once, while to win adds both legs: 91.67 + 91.67 = 183.33.
        _slip.WaitForAssertion(() => Assert.Contains("Total risk: 110.00 Total to win: 183.33", Text(".place-bets-totals")), Wait);
        var ifBet = Assert.Single(await PlaceAndWaitAsync(1));
        Assert.Equal(("If Win", 110f, 183.33f), (ifBet.HeaderDescription, ifBet.RiskAmount, ifBet.WinAmount));
    }

    [Fact]
    public async Task Two_picks_are_placed_as_a_reverse_with_one_amount()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        await PickAsync(1002, 100202, OddSide.Away);
        Show("Reverse");

        Type(_slip.Find(".reverse-bet .risk input"), "110");

        // One amount covers both orders: 2 × 110 = 220 at risk and 2 × 183.33 = 366.67 to win.
        _slip.WaitForAssertion(() => Assert.Contains("Total risk: 220.00 Total to win: 366.67", Text(".place-bets-totals")), Wait);
        var reverse = Assert.Single(await PlaceAndWaitAsync(1));
        Assert.Equal(("Reverse Win", 220f, 366.67f), (reverse.HeaderDescription, reverse.RiskAmount, reverse.WinAmount));
    }

    [Fact]
    public async Task Half_a_point_bought_on_a_spread_moves_its_line_and_price()
    {
        await PickAsync(1001, 100102, OddSide.Away);

        var buyPoints = _slip.FindComponent<MudSelect<float>>();
        // Half a point is bought through the select's ValueChanged.
        await _slip.InvokeAsync(() => buyPoints.Instance.ValueChanged.InvokeAsync(0.5f));
        Type(_slip.Find(".straight-bet .risk input"), "140");

        // The line goes from +6.5 to +7 and the price from -120 to -140, so 140 at risk wins 100.
        Assert.Contains("+7-140", Text(".straight-bet .pick-description"));
        Assert.Equal("100", _slip.Find(".straight-bet .to-win input").GetAttribute("value"));
        var straight = Assert.Single(await PlaceAndWaitAsync(1));
        Assert.Equal((140f, 100f), (straight.RiskAmount, straight.WinAmount));
        Assert.EndsWith("New York Giants +7.0 -140", straight.BetDetails![0].DetailDescription);
    }

    [Fact]
    public async Task The_open_spot_of_an_open_parlay_is_filled()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        Show("Parlay");
        // A parlay with a single pick keeps one spot open.
        Assert.Contains("Open spots: 1", Text(".parlay-bet"));
        Type(_slip.Find(".parlay-bet .risk input"), "10");
        var open = Assert.Single(await PlaceAndWaitAsync(1));
        // OpenPlay counts the spots still open on the placed wager.
        Assert.Equal((1, 25f), (open.OpenPlay, open.WinAmount));

        await PickAsync(1002, 100202, OddSide.Away);
        Show("Fill open");
        // Waits until exactly one open bet is offered for filling.
        _slip.WaitForAssertion(() => Assert.Single(_slip.FindComponents<MudRadio<OpenBet>>()), Wait);
        var openBet = _slip.FindComponent<MudRadio<OpenBet>>().Instance.Value;
        // The open bet is chosen through the radio group's ValueChanged.
        await _slip.InvokeAsync(() => _slip.FindComponent<MudRadioGroup<OpenBet>>().Instance.ValueChanged.InvokeAsync(openBet));
        _slip.WaitForAssertion(() => Assert.Contains("Kansas City Chiefs", Text(".fill-open-slip")), Wait);
        // Moves away from /my-bets, which the first placement left in the URI; otherwise the next
        // wait for /my-bets would pass at once.
        Get<NavigationManager>().NavigateTo("/");
        // Filling an open spot adds no new open bet, so the count stays the same.
        await PlaceAndWaitAsync(0);

        var filled = (await OpenBetsAsync()).Single(bet => bet.IdWager == open.IdWager);
        // The filled wager keeps its id, has no open spot left and takes the new pick as its
        // second leg.
        Assert.Equal(0, filled.OpenPlay);
        Assert.EndsWith("Kansas City Chiefs +1.5 -120", filled.BetDetails![1].DetailDescription);
    }

    [Fact]
    public async Task An_empty_or_too_large_risk_shows_its_error_and_places_nothing()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        var risk = _slip.Find(".straight-bet .risk input");

        Type(risk, "10");
        // A value is typed and then cleared, so the empty field arrives as a change and is read as
        // below the minimum of 1.
        Type(_slip.Find(".straight-bet .risk input"), "");
        Assert.Equal("The amount must be at least 1.", Text(".bet-error"));
        Assert.True(_slip.Find(".place-bets-button").HasAttribute("disabled"));

        // 6600 is above the slip's maximum of 5000.
        Type(_slip.Find(".straight-bet .risk input"), "6600");
        Assert.Equal("The amount must be at most 5000.", Text(".bet-error"));
        Assert.True(_slip.Find(".place-bets-button").HasAttribute("disabled"));
    }

    [Fact]
    public async Task A_wager_the_backend_refuses_stays_in_the_slip_with_the_reason()
    {
        await PickAsync(1001, 100102, OddSide.Away);
        // 3000 is within the slip's maximum of 5000 but over the backend's limit of 2000, so the
        // refusal comes back through the wager hub.
        Type(_slip.Find(".straight-bet .risk input"), "3000");
        ConnectWageringHub();

        Place();

        _slip.WaitForAssertion(() => Assert.Contains(Get<ISnackbar>().ShownSnackbars,
            snackbar => snackbar.Message == "Bet not placed: The wager is over the limit of 2000 for New York Giants @ Dallas Cowboys."), Wait);
        _slip.WaitForAssertion(() => Assert.False(_slip.Find(".place-bets-button").HasAttribute("disabled")), Wait);
        Assert.Single(_slip.FindAll(".straight-bet"));
        Assert.Single(await OpenBetsAsync());
        // A refused wager does not take the player to their bets.
        Assert.DoesNotContain("/my-bets", Get<NavigationManager>().Uri);
    }

    [Fact]
    public async Task Bets_the_wagering_hub_does_not_report_on_leave_the_slip_as_pending_confirmation()
    {
        var pending = _context.Render<PendingForConfirmationButton>();
        await PickAsync(1001, 100102, OddSide.Away);
        Type(_slip.Find(".straight-bet .risk input"), "110");

        Place();

        // The wager hub is never connected here, so no report arrives and the bet is counted as
        // pending confirmation.
        pending.WaitForAssertion(() => Assert.Equal("1", pending.Find(".mud-badge").TextContent.Trim()), Wait);
        _slip.WaitForAssertion(() => Assert.Contains("Pick odds", Text(".betslip")), Wait);
        // The backend still took the bet: the one existing open bet plus this one.
        Assert.Equal(2, (await OpenBetsAsync()).Count);
    }
}

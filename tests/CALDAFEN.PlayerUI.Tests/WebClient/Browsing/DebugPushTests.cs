using System.Net.Http.Json;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.Tests.ClientsCore;
using Xunit.Abstractions;

namespace CALDAFEN.PlayerUI.Tests.WebClient.Browsing;

public class DebugPushTests(ITestOutputHelper output)
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task Debug(bool signIn)
    {
        await using var host = await ClientsCoreHost.StartAsync();
        if (signIn) await host.SignInAsync("player1", "pass1");
        var receiver = host.Get<IPushNotificationReceiver<Event>>();
        Assert.True(await receiver.ConnectAsync(default));
        var response = await host.Get<IEventService>().GetLeaguesEventsAsync([889], FixtureTypeRequest.All, FixtureSet.All);
        var fixture = response!.GetGamesSet().GetMainFixtures().Single(f => f.Event!.Id == 1002);
        void Dump(string title, Fixture f) => output.WriteLine(title + ": " + string.Join(" ; ", f.Markets!.Select(m => m.Id + "/" + m.PeriodNumber + ":" + string.Join(",", m.Odds!.Select(o => $"{o.Side} {o.Line} {o.Price} v{o.PriceVariation}")))));
        Dump("before", fixture);
        Assert.True(await receiver.SubscribeToGroupAsync(NotificationGroupScope.Leagues, 889u));
        var arrived = new TaskCompletionSource<Event>();
        receiver.PushNotificationArrived += (_, e) => arrived.TrySetResult(e);
        using var http = new HttpClient();
        (await http.PostAsJsonAsync(host.Root + "standin/move-price", new { EventId = 1002, MarketId = 100201, Index = 0, Side = 1, Price = -140 })).EnsureSuccessStatusCode();
        var pushed = await arrived.Task.WaitAsync(TimeSpan.FromSeconds(30));
        Dump("displayed after push", fixture);
        Dump("pushed", pushed.Fixtures!.Single(f => f.Id == fixture.Id));
    }
}

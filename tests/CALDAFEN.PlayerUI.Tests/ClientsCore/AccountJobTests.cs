using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// Account jobs of 002 against the stand-in backend.
/// </summary>
public class AccountJobTests
{
    [Fact]
    public async Task Signed_in_player_gets_metadata_and_filled_stores()
    {
        await using var host = await ClientsCoreHost.StartAsync();

        var metadata = await host.SignInAsync("player1", "pass1");

        Assert.Equal(1001, metadata.PlayerId);
        var wagerTypes = host.Get<IWagerTypesStore>();
        Assert.Equal(113, wagerTypes["NFL", CWagerType.Parlay].Single(type => type.NumTeams == 3).WagerTypeId);
        Assert.Equal(4, wagerTypes.GetMaxParlayLegsValue());
        Assert.Equal(500, host.Get<IGameTypesStore>()["NFL", 1].Single().Parlays);
        Assert.Equal("player1 line profile", host.Get<ILineProfileStore>().LineProfile.Description);
        Assert.True(wagerTypes.PlayerLiveProfile.EnableLive);
    }
}

/*
 * Runs the account side of ClientsCore against the backend that ClientsCoreHost starts: sign-up
 * gated by a captcha check, sign-in, player messages, the wager-type store and the default profile
 * options. Each test starts its own host and disposes it with await using, so no state carries
 * between tests. Tests that read a player's data sign in first, since the services serve the
 * signed-in player.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// Account jobs of ClientsCore against the stand-in backend.
/// </summary>
public class AccountJobTests
{
    [Fact]
    public async Task Visitor_signs_up_with_a_checked_captcha_and_can_sign_in()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        var request = new CreatePlayerRequest { Key = "newplayer", Name = "Lee", LastName = "Park", Email = "lee@example.com", Password = "abcdefg1!" };

        // ValidateCaptcha accepts this token, so the sign-up below can fail only for its own
        // reasons; the same token then goes to SignUpAsync.
        Assert.True(await host.Get<IThirdPartyService>().ValidateCaptcha("captcha-token"));
        var result = await host.Get<IPlayerMetadataService>().SignUpAsync(request, "captcha-token");

        Assert.True(result.Success);
        Assert.Equal("newplayer", result.Value);
        // The new password passes the validator's rules (nine characters with a digit and '!'),
        // and signing in with it shows the account was stored; a new player gets the default line
        // profile.
        var metadata = await host.SignInAsync("newplayer", "abcdefg1!");
        Assert.Equal(("Lee", "Default line profile"), (metadata.Name, metadata.LineProfile.Description));
    }

    [Fact]
    public async Task Sign_up_without_captcha_is_refused()
    {
        await using var host = await ClientsCoreHost.StartAsync();

        Assert.False(await host.Get<IThirdPartyService>().ValidateCaptcha(""));
        // An empty token fails the captcha check, and the refusal comes back as an error pair in
        // the result rather than as an exception.
        var result = await host.Get<IPlayerMetadataService>().SignUpAsync(new CreatePlayerRequest { Key = "x", Name = "X", Password = "abcdefg1!" }, "");

        Assert.False(result.Success);
        Assert.Equal((4, "The captcha is not valid."), result.Errors.Single());
    }

    [Fact]
    public async Task Signed_in_player_reads_the_messages()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player2", "pass2");

        var message = Assert.Single(await host.Get<IPlayerMetadataService>().GetPlayerMessagesAsync());

        Assert.Equal((3, "Please confirm your e-mail address.", true), (message.IdPlayerMessage, message.Message, message.UseCloseOption));
    }

    [Fact]
    public async Task Parlay_types_with_a_gap_in_team_counts_load_with_no_open_spots_for_the_gap()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        var store = host.Get<IWagerTypesStore>();

        store.SetWagerTypes([
            new BetType { SportId = "NFL", WagerTypes = CWagerType.Parlay, NumTeams = 2 },
            new BetType { SportId = "NFL", WagerTypes = CWagerType.Parlay, NumTeams = 4, MaxOpenSpots = 2 }]);

        // No type has three teams, so leg count 3 gets 0 open spots, while the maximum leg count
        // follows the largest NumTeams, 4.
        Assert.Equal((4, 0, 2), (store.GetMaxParlayLegsValue(), store.GetOpenSpotsForLegCount(3), store.GetOpenSpotsForLegCount(4)));
    }

    [Fact]
    public async Task Anonymous_visitor_gets_the_default_profile_options()
    {
        await using var host = await ClientsCoreHost.StartAsync();

        var options = await host.Get<IPlayerMetadataService>().GetDefaultProfileOptionsAsync();

        Assert.Equal(("Default line profile", 1m, 1000m), (options.Profile.Description, options.MinWager, options.MaxWager));
        Assert.True(options.Profile.PlayerLiveProfile!.EnableLive);
    }
}

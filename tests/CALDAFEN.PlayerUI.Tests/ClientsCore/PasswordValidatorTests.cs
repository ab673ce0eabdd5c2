/*
 * Checks the password validator's rules and error codes, both through the host's container and by
 * constructing PasswordValidator directly, which needs no backend.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

public class PasswordValidatorTests
{
    [Fact]
    public async Task Password_without_digit_or_special_character_is_refused()
    {
        await using var host = await ClientsCoreHost.StartAsync();

        var result = host.Get<IPasswordValidator>().ValidatePassword("abcdefgh");

        Assert.False(result.Value);
        // Errors come in rule order, and the special-character error carries the allowed set after
        // a colon, as the length errors carry their limits.
        Assert.Equal(["DIGITS_MISSING", @"SPECIAL_CHARS_MISSING:@$!%*?&\"], result.Errors);
    }

    [Theory]
    [InlineData("", new[] { "PASSWORD_REQUIRED", "MIN_PASSWORD_LENGTH:8", "LOWERCASE_MISSING", "DIGITS_MISSING" })]
    [InlineData("ab1!", new[] { "MIN_PASSWORD_LENGTH:8" })]
    [InlineData("abcdefgh1!abcdef", new[] { "MAX_PASSWORD_LENGTH:15" })]
    [InlineData("ABCDEFG1!", new[] { "LOWERCASE_MISSING" })]
    public void Each_rule_reports_its_own_error(string password, string[] expected)
    {
        var result = new CALDAFEN.PlayerUI.ClientsCore.Account.Services.PasswordValidator().ValidatePassword(password);

        Assert.False(result.Value);
        // The special-character error is filtered out so each row lists only the rule under test;
        // the all-upper 'ABCDEFG1!' reports only a missing lowercase letter.
        Assert.Equal(expected, result.Errors.Where(error => !error.StartsWith("SPECIAL_CHARS_MISSING")));
    }

    [Theory]
    [InlineData("abcdefg1!")]
    [InlineData("abcdefghijklm1?")]
    public void Password_meeting_every_rule_passes(string password)
    {
        var result = new CALDAFEN.PlayerUI.ClientsCore.Account.Services.PasswordValidator().ValidatePassword(password);

        Assert.True(result.Value);
        Assert.Empty(result.Errors);
    }
}

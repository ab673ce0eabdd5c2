/*
 * Checks a password against length, lowercase, digit and special-character rules and collects
 * every failed rule instead of stopping at the first one.
 */
using System.Text.RegularExpressions;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services;

public partial class PasswordValidator : IPasswordValidator
{
    private readonly int _minPasswordLength = 8;
    private readonly int _maxPasswordLength = 15;

    public ValueResult<bool, string> ValidatePassword(string password)
    {
        List<string> errorList = new();

        // A null password is replaced by an empty string so the later checks run without throwing,
        // which means an empty or null password also gets the minimum length, lowercase, digit and
        // special-character errors.
        if (string.IsNullOrWhiteSpace(password))
        {
            errorList.Add(PasswordValidatorErrors.PASSWORD_REQUIRED);
            password ??= string.Empty;
        }

        // Both bounds are inclusive: lengths 8 and 15 pass. The length error carries its limit
        // after a colon, for example MIN_PASSWORD_LENGTH followed by ":8".
        if (password.Length < _minPasswordLength)
        {
            errorList.Add($"{PasswordValidatorErrors.MIN_PASSWORD_LENGTH}:{_minPasswordLength}");
        }

        if (password.Length > _maxPasswordLength)
        {
            errorList.Add($"{PasswordValidatorErrors.MAX_PASSWORD_LENGTH}:{_maxPasswordLength}");
        }

        // Each pattern needs only one matching character anywhere in the password; no check looks
        // for uppercase letters.
        if (!AllLowerCaseMatch().IsMatch(password))
        {
            errorList.Add(PasswordValidatorErrors.LOWERCASE_MISSING);
        }

        if (!AllDigitsMatch().IsMatch(password))
        {
            errorList.Add(PasswordValidatorErrors.DIGITS_MISSING);
        }

        if (!AllSpecialMatch().IsMatch(password))
        {
            // Being a verbatim string, the trailing backslash is a single literal character here.
            const string specialCharacterString = @"@$!%*?&\";
            errorList.Add($"{PasswordValidatorErrors.SPECIAL_CHARS_MISSING}:{specialCharacterString}");
        }

        // Value is true only when no rule failed; Errors is empty in that case.
        return new ValueResult<bool, string>
        {
            Value = errorList.Count == 0,
            Errors = errorList
        };
    }

    [GeneratedRegex(@"[a-z]")]
    private static partial Regex AllLowerCaseMatch();
    [GeneratedRegex(@"[0-9]")]
    private static partial Regex AllDigitsMatch();
    /// <summary>
    /// Holds every character shown in the error message, plus a double quote and a degree sign.
    /// </summary>
    [GeneratedRegex(@"[@$!%*?&°""\\]")]
    private static partial Regex AllSpecialMatch();
}

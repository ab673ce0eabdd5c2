/*
 * Error code strings for password validation. Each constant's value is its own name through
 * nameof, so renaming a constant also changes the string callers compare against.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services {
    public struct PasswordValidatorErrors {
        public const string PASSWORD_REQUIRED = nameof(PASSWORD_REQUIRED);
        public const string MIN_PASSWORD_LENGTH = nameof(MIN_PASSWORD_LENGTH);
        public const string MAX_PASSWORD_LENGTH = nameof(MAX_PASSWORD_LENGTH);
        public const string LOWERCASE_MISSING = nameof(LOWERCASE_MISSING);
        public const string DIGITS_MISSING = nameof(DIGITS_MISSING);
        public const string SPECIAL_CHARS_MISSING = nameof(SPECIAL_CHARS_MISSING);
    }
}

namespace CALDAFEN.PlayerUI.ClientsCore.Exceptions;

/// <summary>
/// Exception thrown when an operation requires authentication,
/// but the session is missing or expired.
/// </summary>
public class UserNotAuthenticatedException : Exception
{
    /// <summary>
    /// Raised when a session is missing or expired; the inner-exception overload keeps the original
    /// failure for diagnosis.
    /// </summary>
    public UserNotAuthenticatedException() { }

    public UserNotAuthenticatedException(string message)
        : base(message) { }

    public UserNotAuthenticatedException(string message, Exception inner)
        : base(message, inner) { }
}

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents event has no league exception
/// </summary>
/// <seealso cref="EventExceptionBase" />
public class EventHasNoLeagueException : EventExceptionBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoLeagueException" /> class.
    /// </summary>
    public EventHasNoLeagueException()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoLeagueException" /> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public EventHasNoLeagueException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoLeagueException" /> class with a specified error message
    ///     and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message.</param>
    /// <param name="inner">The inner.</param>
    public EventHasNoLeagueException(string message, Exception inner) : base(message, inner)
    {
    }
}

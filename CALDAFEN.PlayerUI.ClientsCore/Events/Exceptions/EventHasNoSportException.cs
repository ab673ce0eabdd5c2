namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents event has no sport exception
/// </summary>
/// <seealso cref="EventExceptionBase" />
public class EventHasNoSportException : EventExceptionBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoSportException" /> class.
    /// </summary>
    public EventHasNoSportException()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoSportException" /> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public EventHasNoSportException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoSportException" /> class with a specified error message
    ///     and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message.</param>
    /// <param name="inner">The inner.</param>
    public EventHasNoSportException(string message, Exception inner) : base(message, inner)
    {
    }
}

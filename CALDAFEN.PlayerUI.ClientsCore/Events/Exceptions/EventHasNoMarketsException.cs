namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents event has no markets exception
/// </summary>
/// <seealso cref="EventExceptionBase" />
public class EventHasNoMarketsException : EventExceptionBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoMarketsException" /> class.
    /// </summary>
    public EventHasNoMarketsException()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoMarketsException" /> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public EventHasNoMarketsException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoMarketsException" /> class with a specified error message
    ///     and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message.</param>
    /// <param name="inner">The inner.</param>
    public EventHasNoMarketsException(string message, Exception inner) : base(message, inner)
    {
    }
}

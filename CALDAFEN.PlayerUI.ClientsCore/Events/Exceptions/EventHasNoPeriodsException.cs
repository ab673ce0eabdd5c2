namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents event has no periods exception
/// </summary>
/// <seealso cref="EventExceptionBase" />
public class EventHasNoPeriodsException : EventExceptionBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoPeriodsException" /> class.
    /// </summary>
    public EventHasNoPeriodsException()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoPeriodsException" /> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public EventHasNoPeriodsException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoPeriodsException" /> class with a specified error message
    ///     and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message.</param>
    /// <param name="inner">The inner.</param>
    public EventHasNoPeriodsException(string message, Exception inner) : base(message, inner)
    {
    }
}

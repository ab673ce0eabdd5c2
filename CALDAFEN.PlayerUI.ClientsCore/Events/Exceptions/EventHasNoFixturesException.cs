namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents event has no fixture exception
/// </summary>
/// <seealso cref="EventExceptionBase" />
public class EventHasNoFixturesException : EventExceptionBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoFixturesException" /> class.
    /// </summary>
    public EventHasNoFixturesException()
    {
    }


    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoFixturesException" /> class.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public EventHasNoFixturesException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventHasNoFixturesException" /> class with a specified error message
    ///     and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message.</param>
    /// <param name="inner">The inner.</param>
    public EventHasNoFixturesException(string message, Exception inner) : base(message, inner)
    {
    }
}

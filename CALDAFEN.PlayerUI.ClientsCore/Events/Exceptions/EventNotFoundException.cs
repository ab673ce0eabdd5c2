namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents event not found exception
/// </summary>
/// <seealso cref="Exception" />
public class EventNotFoundException : Exception
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="EventNotFoundException" /> class.
    /// </summary>
    public EventNotFoundException()
    {
    }


    /// <summary>
    ///     Initializes a new instance of the <see cref="EventNotFoundException" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public EventNotFoundException(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventNotFoundException" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public EventNotFoundException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    ///     Gets or sets the event identifier.
    /// </summary>
    public uint EventId { get; set; }
}

using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents event exception
/// </summary>
public abstract class EventExceptionBase : Exception
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="EventExceptionBase" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public EventExceptionBase(string message) : base(message)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventExceptionBase" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="inner">The inner.</param>
    public EventExceptionBase(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="EventExceptionBase" /> class.
    /// </summary>
    protected EventExceptionBase()
    {
    }

    /// <summary>
    ///     Gets or sets the event.
    /// </summary>
    public Event Event { get; set; }
}

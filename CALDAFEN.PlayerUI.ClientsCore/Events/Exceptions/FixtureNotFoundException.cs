namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents fixture not found exception
/// </summary>
/// <seealso cref="Exception" />
public class FixtureNotFoundException : Exception
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="FixtureNotFoundException" /> class.
    /// </summary>
    public FixtureNotFoundException()
    {
    }


    /// <summary>
    ///     Initializes a new instance of the <see cref="FixtureNotFoundException" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public FixtureNotFoundException(string message) : base(message)
    {
    }

    /// <summary>
    /// Gets or sets the fixture identifier.
    /// </summary>
    public ulong FixtureId { get; set; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="FixtureNotFoundException" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public FixtureNotFoundException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;

/// <summary>
///     Represents market not found for fixture exception
/// </summary>
/// <seealso cref="Exception" />
public class MarketNotFoundForFixtureException : Exception
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="MarketNotFoundForFixtureException" /> class.
    /// </summary>
    public MarketNotFoundForFixtureException()
    {
    }


    /// <summary>
    ///     Initializes a new instance of the <see cref="MarketNotFoundForFixtureException" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public MarketNotFoundForFixtureException(string message) : base(message)
    {
    }

    /// <summary>
    /// Gets or sets the fixture.
    /// </summary>
    public Fixture Fixture { get; set; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="MarketNotFoundForFixtureException" /> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public MarketNotFoundForFixtureException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

using System.Diagnostics.CodeAnalysis;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models
{
    /// <summary>
    /// Represents an event in the sports betting system here can be different events like a match, a race, etc.
    /// </summary>
    public record Event : IEqualityComparer<Event>
    {
        /// <summary>
        /// Gets or sets the unique identifier for the event.
        /// </summary>
        public uint Id { get; set; }
        /// <summary>
        /// Gets or sets the creation date. Event could be still no validated for next event listings
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;
        /// <summary>
        /// Gets or sets the identifier of the sport associated with the event.
        /// </summary>
        public ushort SportId { get; set; }
        /// <summary>
        /// Gets or sets the identifiers for related events. Used to group events that are part of the same league or series in different events, eg. soccer and handball same league can be grouped as related events.
        /// </summary>
        public uint[]? RelatedIds { get; set; }
        /// <summary>
        /// Gets or sets the identifier of the league associated with the event.
        /// </summary>
        public uint LeagueId { get; set; }
        /// <summary>
        /// Gets or sets the name of the event.
        /// </summary>
        public string? Name { get; set; }
        /// <summary>
        /// Gets or sets the sport associated with the event.
        /// </summary>
        public Sport? Sport { get; set; }
        /// <summary>
        /// Gets or sets the league associated with the event.
        /// </summary>
        public League? League { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the event has been added in the categories in categories the order of events should be at most important first and least important at the end.
        /// </summary>
        public bool IsAdded { get; set; }
        /// <summary>
        /// Gets or sets the status of the competition.
        /// </summary>
        public CompetitionStatus Status { get; set; }
        /// <summary>
        /// Gets or sets the type of the competition.
        /// </summary>
        public CompetitionType Type { get; set; }
        /// <summary>
        /// Gets or sets the description of the competition.
        /// </summary>
        public string? Description { get; set; }
        /// <summary>
        /// Gets or sets the settlements associated with the event. This contains what part of the pays should be applied to win / loss calculation in case of potential bet placement.
        /// </summary>
        public List<Settlement>? Settlements { get; set; }
        /// <summary>
        /// Gets or sets the fixtures associated with the event.
        /// </summary>
        public List<Fixture>? Fixtures { get; set; }
        /// <summary>
        /// Gets or sets the periods associated with the event. Period contain markets, but are used for sports events where the event is divided into different periods like element two halves of a soccer match, quarters of a basketball match, or rounds of a golf tournament.
        /// </summary>
        public List<Period>? Periods { get; set; }
        /// <summary>
        /// Gets or sets the markets associated with the event.
        /// </summary>
        public List<Market>? Markets { get; set; }
        // Live properties
        /// <summary>
        /// Gets or sets a value indicating whether the event is live.
        /// </summary>
        public bool IsLive { get; set; }
        /// <summary>
        /// Gets or sets the state of the live competition.
        /// </summary>
        public LiveCompetitionState State { get; set; }
        /// <summary>
        /// Gets or sets the live data associated with the event.
        /// </summary>
        public LiveData? LiveData { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the event is new.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// Two events count as equal here when their hash codes match, and those depend only on Id.
        /// Names, markets and live data are ignored. A null on one side only gives false, and two
        /// nulls compare equal.
        /// </summary>
        public bool Equals(Event? x, Event? y)
        {
            return x?.GetHashCode() == y?.GetHashCode();
        }

        /// <summary>
        /// Overrides the record's generated hash so it depends on Id alone. The record's own Equals
        /// still compares every property, so equal records always share a hash. Events that differ
        /// only in other fields also collide.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Id);
        }

        /// <summary>
        /// The comparer form of the same Id-only hash. It is used when Event serves as an
        /// IEqualityComparer&lt;Event&gt;, for example in Distinct. obj must not be null.
        /// </summary>
        public int GetHashCode([DisallowNull] Event obj)
        {
            return HashCode.Combine(obj.Id);
        }
    }
}

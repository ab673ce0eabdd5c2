using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models
{
    /// <summary>
    /// Represents a fixture within an event. Fixture needs to have whatever it is one or more participants witch are combined to create a fixture. For example, in football, a fixture is a match between two teams.
    /// </summary>
    public record Fixture
    {
        /// <summary>
        /// Gets or sets the unique identifier for the fixture.
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// Gets or sets the name of the fixture.
        /// </summary>
        public string Name { get; set; } = "UNDEFINED";
        /// <summary>
        /// Gets or sets a value indicating whether the fixture is the main one for the event. Each event can have multiple fixtures, but only one should be the main one.
        /// </summary>
        public bool IsMain { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the fixture is live.
        /// </summary>
        public bool IsLive { get; set; }
        /// <summary>
        /// Gets or sets the type of the fixture.
        /// </summary>
        public FixtureType Type { get; set; }
        /// <summary>
        /// Gets or sets the date of the fixture.
        /// </summary>
        public DateTime? Date { get; set; }
        /// <summary>
        /// Gets or sets the groups the fixture belongs to, used for filtering in fromtend delimited by '|'. This should be business specific.
        /// </summary>
        public string? Groups { get; set; }
        /// <summary>
        /// Gets or sets the status of the fixture.
        /// </summary>
        public FixtureStatus Status { get; set; }
        /// <summary>
        /// Gets or sets the description of the fixture.
        /// </summary>
        public string? Description { get; set; }
        /// <summary>
        /// Gets or sets the contestants participating in the fixture.
        /// </summary>
        public List<Contestant>? Contestants { get; set; }
        /// <summary>
        /// Gets or sets the markets associated with the fixture.
        /// </summary>
        public List<Market>? Markets { get; set; }
        /// <summary>
        /// Gets or sets the event associated with the fixture.
        /// </summary>
        public Event? Event { get; set; }
        /// <summary>
        /// Gets the list of groups the fixture belongs to. This should be business specific.
        /// </summary>
        public List<string> GetGroups()
        {
            // Always returns a new list, so callers never receive null and can change it freely.
            var groups = new List<string>();
            // Splits the '|'-delimited string and drops duplicate names. For example, "a|a|b"
            // yields a and b. The match is exact and case-sensitive, with no trimming, so "a| b"
            // keeps the leading space. A trailing delimiter, as in "a|", adds an empty entry.
            var splitGroups = Groups?.Split('|').ToHashSet();
            // Null Groups leaves the list empty.
            if (splitGroups != null)
                groups.AddRange(splitGroups);
            return groups;
        }
        /// <summary>
        /// Checks if the fixture contains any of the specified groups. This is used for filtering fixtures in the front-end.
        /// </summary>
        /// <param name="groups">The groups to check for.</param>
        /// <returns>True if the fixture contains any of the specified groups, otherwise false.</returns>
        public bool ContainsGroups(params string[] groups)
        {
            // True when at least one requested name matches one of the fixture's groups exactly.
            // Calling it with no arguments, or on a fixture with null Groups, returns false.
            return groups.ToHashSet().Overlaps(GetGroups());
        }

    }
}

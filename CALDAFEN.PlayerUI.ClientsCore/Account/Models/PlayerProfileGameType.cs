using System.Text.Json.Serialization;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// One account's wagering settings for a single game type, used as a mutable record.
/// System.Text.Json maps each property by its exact name, so renaming a property changes the
/// expected field. AllowON7CFB, AllowHookUps and AllowBuyPoints are int, not bool, even though
/// their docs describe yes or no values. A JSON true or false will not deserialize into them and
/// needs numeric input. Record equality compares every property, so two profiles differing in one
/// flag are unequal. Mutating a record used as a dictionary key or set member changes its hash and
/// can lose it. No range is enforced on the int counts, so negative or zero values pass through
/// unchecked.
/// </summary>
[Serializable]
public record PlayerProfileGameType
{
    /// <summary>
    /// Gets or sets the unique identifier for the game type.
    /// </summary>
    public int IdGameType { get; set; }

    /// <summary>
    /// Gets or sets the number of free half points allowed for the game type.
    /// </summary>
    public int FreeHalfPoints { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether parlay 3 can be placed in NFL.
    /// </summary>
    public bool AllowON3NFL { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether teaser 3 can be placed in NFL.
    /// </summary>
    public bool AllowOFF3NFL { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether parlay 3 can be placed in college football.
    /// </summary>
    public bool AllowON3CFB { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether teaser 3 can be placed in college football.
    /// </summary>
    public bool AllowOFF3CFB { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether parlay 7 can be placed in NFL.
    /// </summary>
    public bool AllowON7NFL { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether teaser 7 can be placed in NFL.
    /// </summary>
    public bool AllowOFF7NFL { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if parlay 7 can be placed in college football
    /// </summary>
    public int AllowON7CFB { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether teaser 7 can be placed in college football
    /// </summary>
    public bool AllowOFF7CFB { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is allowed to place hook ups
    /// </summary>
    public int AllowHookUps { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is allowed to buy points
    /// </summary>
    public int AllowBuyPoints { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check for player props
    /// </summary>
    public bool PL_CheckSameTeam { get; set; }

    /// <summary>
    /// This value represents the amount of bets the same player has on props against the same team
    /// </summary>
    public int PL_MaxSameTeam { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check for team props
    /// </summary>
    public bool TL_CheckSameTeam { get; set; }

    /// <summary>
    /// This value represents the amount of bets the same team allows
    /// </summary>
    public int TL_MaxSameTeam { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check for inning props
    /// </summary>
    public bool IL_CheckSameTeam { get; set; }

    /// <summary>
    /// This value represents the amount of bets the same team allows
    /// </summary>
    public int IL_MaxSameTeam { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is allowed to use wide line for player props
    /// </summary>
    public bool PL_UseWideLine { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is allowed to use wide line
    /// </summary>
    public bool UseWideLine { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check spread/money line
    /// </summary>
    public bool SL_CheckMLnSpread { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check spread/money line
    /// </summary>
    public bool PL_CheckMLnSpread { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check  over/under for player props
    /// </summary>
    public bool PL_CheckTOnTU { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check  over/under for team props
    /// </summary>
    public bool TL_CheckTOnTU { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check spread/money line for round robin
    /// </summary>
    public bool RL_CheckMLnSpread { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to enable same team betting check considering over/under for round robin
    /// </summary>
    public bool RL_CheckTOnTU { get; set; }
}

/*
 * Period kinds with Description labels; whole-event kinds sit at 0 to 6, and each sub-period
 * family gets its own block of ten.
 */
namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums;

using System.ComponentModel;

/// <summary>
/// In each block the nth period is the block base plus n minus one. For example, ThirdSet is 50 + 2
/// = 52, and FifthMap is 110 + 4 = 114.
/// </summary>
public enum PeriodType
{
    [Description("Match")]
    Match = 0,
    [Description("Game")]
    Game = 1,
    [Description("Fight")]
    Fight = 2,
    [Description("Race")]
    Race = 3,
    [Description("Election")]
    Election = 4,
    [Description("Matchups")]
    Matchups = 5,
    [Description("Draw")]
    Draw = 6,

    /// <summary>
    /// Games use 10 to 17.
    /// </summary>
    [Description("1st Game")]
    FirstGame = 10,
    [Description("2nd Game")]
    SecondGame = 11,
    [Description("3rd Game")]
    ThirdGame = 12,
    [Description("4th Game")]
    FourthGame = 13,
    [Description("5th Game")]
    FifthGame = 14,
    [Description("6th Game")]
    SixthGame = 15,
    [Description("7th Game")]
    SeventhGame = 16,
    [Description("8th Game")]
    EighthGame = 17,

    /// <summary>
    /// Halves use the 20s, innings the 30s and quarters the 40s, and their labels are short forms
    /// such as "1h" and "1q".
    /// </summary>
    [Description("1h")]
    FirstHalf = 20,
    [Description("2h")]
    SecondHalf = 21,
    [Description("1st Inning")]
    FirstInning = 30,
    [Description("2nd Inning")]
    SecondInning = 31,
    [Description("1q")]
    FirstQuarter = 40,
    [Description("2q")]
    SecondQuarter = 41,
    [Description("3q")]
    ThirdQuarter = 42,
    [Description("4q")]
    FourthQuarter = 43,

    /// <summary>
    /// Sets use 50 to 54, and the single End sits at 60.
    /// </summary>
    [Description("1st Set")]
    FirstSet = 50,
    [Description("2nd Set")]
    SecondSet = 51,
    [Description("3rd Set")]
    ThirdSet = 52,
    [Description("4th Set")]
    FourthSet = 53,
    [Description("5th Set")]
    FifthSet = 54,
    [Description("1st End")]
    FirstEnd = 60,
    /// <summary>
    /// Legs use 70 to 75.
    /// </summary>
    [Description("1st Leg")]
    FirstLeg = 70,
    [Description("2nd Leg")]
    SecondLeg = 71,
    [Description("3rd Leg")]
    ThirdLeg = 72,
    [Description("4th Leg")]
    FourthLeg = 73,
    [Description("5th Leg")]
    FifthLeg = 74,
    [Description("6th Leg")]
    SixthLeg = 75,

    [Description("1st Period")]
    FirstPeriod = 80,
    [Description("2nd Period")]
    SecondPeriod = 81,
    [Description("3rd Period")]
    ThirdPeriod = 82,
    [Description("4th Period")]
    FourthPeriod = 83,
    /// <summary>
    /// RegulationTime sits at 89, inside the periods block but after FourthPeriod.
    /// </summary>
    [Description("Reg.Time (60 min)")]
    RegulationTime = 89,
    /// <summary>
    /// Rounds use 90 to 94, the single Frame sits at 100, and maps use 110 to 116.
    /// </summary>
    [Description("1st Round")]
    FirstRound = 90,
    [Description("2nd Round")]
    SecondRound = 91,
    [Description("3rd Round")]
    ThirdRound = 92,
    [Description("4th Round")]
    FourthRound = 93,
    [Description("5th Round")]
    FifthRound = 94,

    [Description("1st Frame")]
    FirstFrame = 100,
    [Description("1st Map")]
    FirstMap = 110,
    [Description("2nd Map")]
    SecondMap = 111,
    [Description("3rd Map")]
    ThirdMap = 112,
    [Description("4th Map")]
    FourthMap = 113,
    [Description("5th Map")]
    FifthMap = 114,
    [Description("6th Map")]
    SixthMap = 115,
    [Description("7th Map")]
    SeventhMap = 116,

    /// <summary>
    /// Undefined is 9999 rather than zero, so default(PeriodType) is Match, not Undefined.
    /// </summary>
    [Description("Undefined")]
    Undefined = 9999
}

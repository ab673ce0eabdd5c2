/*
 * On, off or deleted flag for a competition, stored as 0 to 2.
 */
namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    public enum CompetitionStatus
    {
        On = 0,
        Off = 1,
        Deleted = 2
    }
}

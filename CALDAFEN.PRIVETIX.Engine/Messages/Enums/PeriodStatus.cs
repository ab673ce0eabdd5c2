/*
 * On or off flag for a period, with On as the zero default.
 */
namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    public enum PeriodStatus
    {
        On = 0,
        Off = 1
    }
}

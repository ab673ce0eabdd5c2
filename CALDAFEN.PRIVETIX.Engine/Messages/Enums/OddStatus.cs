/*
 * On or off flag for an odd, with On as the zero default.
 */
namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    public enum OddStatus
    {
        On = 0,
        Off = 1
    }
}

/*
 * Exposes four sport codes as static string properties, each returning the same literal on every
 * access.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Helpers;

public static class SportIdsConstants
{
    public static string NFL
        => "NFL";
    public static string CFB
        => "CFB";
    public static string NBA
        => "NBA";
    public static string CBB
        => "CBB";
}

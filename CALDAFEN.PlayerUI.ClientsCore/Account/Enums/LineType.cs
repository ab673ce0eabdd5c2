/*
 * Odds line formats; Decimal is set to default, so it equals 0 and default(LineType).
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Enums
{
    public enum LineType
    {
        Decimal = default,
        Fractional,
        American,
        HongKong
    }
}

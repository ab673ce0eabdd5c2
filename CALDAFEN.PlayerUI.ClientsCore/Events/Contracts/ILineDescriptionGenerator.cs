/*
 * Builds display text for odds: full, price-only and line-only descriptions from an Odd, or text
 * built from a raw price, line, sport id, market type and side.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Contracts
{
    public interface ILineDescriptionGenerator
    {
        string GetFullDescriptionForOdd(Odd odd);
        string GetFullDescriptionForLineAndPrice(int price, int play, string sportId, float line = 0);
        string GetPriceDescriptionForOdd(Odd odd);
        string GetLineDescriptionForOdd(Odd odd);
        string GetLineDescription(float line, string sportId, MarketType marketType, OddSide side);
    }
}

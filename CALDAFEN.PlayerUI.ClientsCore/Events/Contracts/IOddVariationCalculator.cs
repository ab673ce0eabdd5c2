/*
 * Compares two odds and gives the price difference as an int, the line difference as a decimal, or
 * both together as a tuple.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

public interface IOddVariationCalculator
{
    int CalculatePriceVariation(Odd odd1, Odd odd2);
    decimal CalculateLineVariation(Odd odd1, Odd odd2);
    (int priceVariation, decimal lineVariation) CalculateVariation(Odd odd1, Odd odd2);
}

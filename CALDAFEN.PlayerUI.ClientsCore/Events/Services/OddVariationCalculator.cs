using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Services
{
    /// <summary>
    /// Provides methods to calculate variations between two Odd objects.
    /// </summary>
    /// <remarks>
    /// This class implements the IOddVariationCalculator interface and provides
    /// functionality to determine the variation in price and line between two Odd objects.
    /// It is used to track and quantify changes in betting odds, which is crucial for
    /// determining alert colors and tendencies in the betting interface.
    /// </remarks>
    public class OddVariationCalculator : IOddVariationCalculator
    {
        /// <summary>
        /// Returns -1 when the line rises and 1 when it falls, so a rise always maps to -1. For
        /// example, -1.5 to 2.5 gives -1.
        /// </summary>
        public decimal CalculateLineVariation(Odd old, Odd @new)
        {
            // An unchanged line reports no movement.
            if (old.Line == @new.Line) return 0;
            if (old.Line < 0 && @new.Line > 0) return -1;
            if (old.Line > 0 && @new.Line < 0) return 1;
            else return (@new.Line > old.Line) ? -1 : 1;
        }

        /// <summary>
        /// Same rule as the line, with the price as an int. For example, 110 to -120 gives 1, and
        /// -120 to -110 gives -1.
        /// </summary>
        public int CalculatePriceVariation(Odd old, Odd @new)
        {
            if (old.Price == @new.Price) return 0;
            if (old.Price < 0 && @new.Price > 0) return -1;
            if (old.Price > 0 && @new.Price < 0) return 1;
            else return (@new.Price > old.Price) ? -1 : 1;
        }

        /// <summary>
        /// Returns price first, then line. Both use the same rise-means-minus-one rule.
        /// </summary>
        public (int, decimal) CalculateVariation(Odd old, Odd @new)
        {
            return (CalculatePriceVariation(old, @new), CalculateLineVariation(old, @new));
        }
    }
}

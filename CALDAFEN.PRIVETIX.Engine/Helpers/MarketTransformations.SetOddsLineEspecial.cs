/*
 * Overrides the Line of a market's chosen odds, then adds their indexes to the market's move-lines
 * exclusion list. Keys select odds by index or contestant id, or select all odds for any other
 * type. Values are parsed as invariant-culture decimals and assigned by side.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using System.Globalization;

namespace CALDAFEN.PRIVETIX.Engine.Helpers;

public static partial class MarketTransformations
{
    public static void SetOddsLineEspecial(MarketTransformationModel model, string EspecialType ,string keys, params dynamic[] values)
    {
		// Keys are comma-separated and trimmed, so "1, 2" matches odds whose index or contestant
		// id prints as "1" or "2".
		var arrkeys = keys.Split(",").Select(x => x.Trim()).ToArray();

		// ToUpper makes the type match case-insensitive.
		var odds = EspecialType.ToUpper() switch
		{
			"ODDINDEX" => model.Market.Odds.Where(o => arrkeys.Contains(o.Index.ToString())).ToList(),
			"CONTESTANT" => model.Market.Odds.Where(o => arrkeys.Contains(o.ContestantId.ToString())).ToList(),
			_ => model.Market.Odds
		};

		// When nothing is selected, the method returns before any index is excluded.
		if (odds.Count == 0)
		{
			return;
		}

		// A single value sets every picked odd, whatever its side, and marks their indexes as
		// excluded like the multi-value path.
		if (values.Length == 1)
		{
			if (!string.IsNullOrEmpty(values[0]))
			{
				odds.ToList().ForEach(o =>
				{
					o.Line = decimal.Parse(values[0], CultureInfo.InvariantCulture);
				});
			}

			model.Market.OddsIndexExcludeByMoveLines.AddRange(odds.Select(o => o.Index).Distinct());
			return;
		}
		else if (values.Length > 1)
		{
			
			// Values pair with sides by position: ("2.5","-2.5") gives Away and Over odds 2.5 and
			// Home and Under odds -2.5. An empty value leaves that side unchanged.
			if (!string.IsNullOrEmpty(values[0]))
			{
				odds.Where(o => o.Side == OddSide.Away || o.Side == OddSide.Over).ToList().ForEach(o => o.Line = decimal.Parse(values[0], CultureInfo.InvariantCulture));
			}

			if (!string.IsNullOrEmpty(values[1]))
			{
				odds.Where(o => o.Side == OddSide.Home || o.Side == OddSide.Under).ToList().ForEach(o => o.Line = decimal.Parse(values[1], CultureInfo.InvariantCulture));
			}
		}
		

		// A draw line is applied only when exactly three values are passed.
		if (values.Length == 3 && !string.IsNullOrEmpty(values[2]))
		{
			odds.Where(o => o.Side == OddSide.Draw).ToList().ForEach(o => o.Line = decimal.Parse(values[2], CultureInfo.InvariantCulture));
		}

		// This line also runs with zero values, so indexes are excluded even though no line
		// changed.
		model.Market.OddsIndexExcludeByMoveLines.AddRange(odds.Select(o => o.Index).Distinct());        
    }
}

/*
 * Builds the display text for odds: a line part (a spread, an over or under total, or "PK") and a
 * price part in the style set in the current user's settings. Each public entry point first turns
 * the market type and side into a play value with GetPlayValue and branches on it. Plays 0–1 give
 * a signed spread and plays 2–3 an o/u total. Any other play, or the sport ids TNT and PROP, gives
 * a money-line price only. GetFullDescription joins the line and price text, while the ForOdd
 * methods return one part, or an empty string when the odd lacks the fields they need.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Services;
public class LineDescriptionGenerator : ILineDescriptionGenerator
{

	/// <summary>
	/// Supplies UserSettings; LineStyle and MLBLine are read on every call, so a settings change
	/// applies to the next description.
	/// </summary>
	private readonly IUserService _userService;

	/// <summary>
	/// Fractions for specific prices in fractional style, consulted before GCD reduction; an entry
	/// overrides it, e.g. -111 shows 9/10 here where gcd(111,100)=1 would give 100/111. Each value
	/// needs one '/' because it is split and both halves are indexed.
	/// </summary>
	private readonly Dictionary<int, string> _oddsConversion = new()
	{
		{ -500, "1/5" },
		{ -450, "2/9" },
		{ -400, "1/4" },
		{ -350, "2/7" },
		{ -300, "1/3" },
		{ -285, "7/20" },
		{ -275, "4/11" },
		{ -250, "2/5" },
		{ -225, "4/9" },
		{ -222, "9/20" },
		{ -212, "40/85" },
		{ -200, "1/2" },
		{ -187, "8/15" },
		{ -175, "4/7" },
		{ -166, "3/5" },
		{ -162, "8/13" },
		{ -160, "5/8" },
		{ -150, "4/6" },
		{ -142, "7/10" },
		{ -137, "8/11" },
		{ -125, "4/5" },
		{ -120, "5/6" },
		{ -111, "9/10" },
		{ -110, "10/11" },
		{ -105, "20/21" },
		{ -100, "1/1" },
		{ 105, "21/20" },
		{ 110, "11/10" },
		{ 120, "6/5" },
		{ 125, "5/4" },
		{ 130, "13/10" },
		{ 137, "11/8" },
		{ 140, "7/5" },
		{ 150, "6/4" },
		{ 160, "8/5" },
		{ 162, "13/8" },
		{ 170, "17/10" },
		{ 175, "7/4" },
		{ 180, "9/5" },
		{ 187, "15/8" },
		{ 190, "19/10" },
		{ 200, "2/1" },
		{ 210, "21/10" },
		{ 212, "85/40" },
		{ 220, "11/5" },
		{ 225, "9/4" },
		{ 230, "23/10" },
		{ 237, "95/40" },
		{ 240, "12/5" },
		{ 250, "5/2" },
		{ 260, "13/5" },
		{ 275, "11/4" },
		{ 280, "14/5" },
		{ 300, "3/1" },
		{ 320, "16/5" },
		{ 350, "7/2" },
		{ 360, "18/5" },
		{ 400, "4/1" },
		{ 450, "9/2" },
		{ 500, "5/1" },
		{ 550, "11/2" },
		{ 600, "6/1" },
		{ 650, "13/2" },
		{ 700, "7/1" },
		{ 750, "15/2" },
		{ 800, "8/1" },
		{ 850, "17/2" },
		{ 900, "9/1" },
		{ 1000, "10/1" }
	};

	public LineDescriptionGenerator(IUserService userService)
	{
		_userService = userService;
	}

	public string GetFullDescriptionForOdd(Odd odd)
	{

		// A missing field yields an empty string rather than partial text.
		if (odd.Line == null || odd.Price == null || odd.DSpId == null || odd.Market == null) return "";

		int playValue = GetPlayValue(odd.Market.Type, odd.Side);

		return GetFullDescription((float)odd.Line, playValue, (int)odd.Price, odd.DSpId);
	}

	public string GetLineDescriptionForOdd(Odd odd)
	{
		if (odd.Line == null || odd.Market == null) return "";

		int playValue = GetPlayValue(odd.Market.Type, odd.Side);

		string sportId = odd.DSpId;
		float line = (float)odd.Line;

		// Spread plays get a signed line with no o/u prefix, e.g. "-3.5" or "+7".
		if ((playValue == 0 || playValue == 1))
		{
			return GetLineDescription(line, 0);
		}

		// Only plays 2 and 3 pass, and only when the sport id is not TNT or PROP.
		if ((playValue == 4 || playValue == 5 || playValue == 6) || (sportId == "TNT" || sportId == "PROP") || (playValue != 2 && playValue != 3))
		{
			return "";
		}

		// Play 2 reads as over, play 3 as under, e.g. 47.5 with play 3 gives "u47.5".
		byte overUnder = 1;
		if (playValue == 3)
		{
			overUnder = 2;
		}
		return GetLineDescription(line, overUnder);
	}

	public string GetPriceDescriptionForOdd(Odd odd)
	{
		if (odd.Price == null || odd.Market == null) return "";

		int playValue = GetPlayValue(odd.Market.Type, odd.Side);
		int price = (int)odd.Price;
		string sportId = odd.DSpId;
		char lineStyle = _userService.UserSettings.LineStyle;
		char mlbLine = _userService.UserSettings.MLBLine;

		// Plays 0–3 outside TNT and PROP get the plain price; everything else takes the money-line
		// path, which is empty for prices between -100 and 100 and may use the MLB format.
		return ((playValue == 4 || playValue == 5 || playValue == 6) || (sportId == "TNT" || sportId == "PROP")) ?
			GetMoneyLineDescription(price, lineStyle, mlbLine, sportId) :
			((playValue == 0 || playValue == 1) ? GetPriceDescription(price, lineStyle) : ((playValue != 2 && playValue != 3) ? GetMoneyLineDescription(price, lineStyle, mlbLine, sportId) : GetPriceDescription(price, lineStyle)));
	}

	public string GetLineDescription(float line, string sportId, MarketType marketType, OddSide side)
	{
		int playValue = GetPlayValue(marketType, side);

		if ((playValue == 0 || playValue == 1))
		{
			return GetLineDescription(line, 0);
		}

		if ((playValue == 4 || playValue == 5 || playValue == 6) || (sportId == "TNT" || sportId == "PROP") || (playValue != 2 && playValue != 3))
		{
			return "";
		}

		byte overUnder = 1;
		if (playValue == 3)
		{
			overUnder = 2;
		}
		return GetLineDescription(line, overUnder);
	}

	public string GetFullDescriptionForLineAndPrice(int price, int play, string sportId, float line = 0)
	{
		return GetFullDescription(line, play, price, sportId);
	}


	private string GetFullDescription(float line, int play, int price, string sportId)
	{
		char lineStyle = _userService.UserSettings.LineStyle;
		char mlbLine = _userService.UserSettings.MLBLine;
		// Checked first so TNT and PROP get money-line text even for spread or total plays.
		if (play == 4 || play == 5 || play == 6 || sportId == "TNT" || sportId == "PROP")
		{
			return GetMoneyLineDescription(price, lineStyle, mlbLine, sportId);
		}
		if (play == 0 || play == 1)
		{
			return GetLineSpreadFullDescription(line, price, lineStyle, 0);
		}
		if (play != 2 && play != 3)
		{
			return GetMoneyLineDescription(price, lineStyle, mlbLine, sportId);
		}
		byte overUnder = 1;
		if (play == 3)
		{
			overUnder = 2;
		}
		// E.g. line -3.5, price -110, American style, play 0 gives "-3.5" + "-110" = "-3.5-110".
		return GetLineSpreadFullDescription(line, price, lineStyle, overUnder);
	}

	private string GetMoneyLineDescription(int price, char lineStyle, char mlbLine, string sportId)
	{
		if ((price > -100 && price < 100) || price == 999999)
		{
			return string.Empty;
		}
		System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
		if (sportId == "MLB" && mlbLine == 'Y')
		{
			// With MLBLine 'Y' the MLB price is divided by 20 and shown with two decimals whatever
			// lineStyle is, e.g. -150 gives "-7.50".
			double mlbPrice = price / 20.0;
			return string.Format(invariant, "{0:0.00}", mlbPrice);
		}
		// 'E' and any unknown code both give American format.
		return lineStyle switch
		{
			'D' => GetDecimalFormattedPrice(price, invariant),
			'H' => GetHongKongFormattedPrice(price, invariant),
			'F' => GetFractionalFormattedPrice(price),
			'E' => GetAmericanFormattedPrice(price, invariant),
			_ => GetAmericanFormattedPrice(price, invariant),
		};
	}

	private string GetLineSpreadFullDescription(float line, int price, char lineStyle, byte overUnder)
	{
		// 999999 suppresses the line text as well; GetPriceDescription alone does not check this
		// value.
		if (price == 999999)
		{
			return string.Empty;
		}
		string lineDescription = GetLineDescription(line, overUnder);
		string priceDescription = GetPriceDescription(price, lineStyle);
		return lineDescription + priceDescription;
	}

	private static string GetLineDescription(float line, byte overUnder)
	{
		if (line == 0f)
		{
			return "PK";
		}
		// overUnder 1 or 2 outranks the sign; with 0 a positive line gets "+" and a negative one
		// keeps its minus. The line is formatted in the current culture, unlike the price parts,
		// and trailing zeros are dropped: 7f gives "+7".
		string prefix = ((overUnder == 1) ? "o" : ((overUnder == 2) ? "u" : ((!(line > 0f)) ? "" : "+")));
		return $"{prefix}{line:#0.##}";
	}

	private string GetPriceDescription(int price, char lineStyle)
	{
		System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
		return lineStyle switch
		{
			'D' => GetDecimalFormattedPrice(price, invariant),
			'F' => GetFractionalFormattedPrice(price),
			'E' => GetAmericanFormattedPrice(price, invariant),
			'H' => GetHongKongFormattedPrice(price, invariant),
			_ => GetAmericanFormattedPrice(price, invariant),
		};
	}

	private static string GetAmericanFormattedPrice(int price, System.Globalization.CultureInfo culture)
	{
		// Negative prices keep their minus and positive ones get a plus, e.g. 150 gives "+150".
		if (price == 100 || price == -100)
		{
			return "EV";
		}
		if (!(price > 0))
		{
			return string.Format(culture, "{0}", price);
		}
		return string.Format(culture, "+{0:0}", price);
	}

	private string GetFractionalFormattedPrice(int price)
	{
		return GetFractionalDescription(price);
	}

	private static string GetDecimalFormattedPrice(int price, System.Globalization.CultureInfo culture)
	{
		// Negative p gives 100/|p| + 1 and positive p gives p/100 + 1, e.g. -110 gives " 1.91" and
		// 150 gives " 2.50", with a leading space.
		double decimalOdds = ((price <= 0) ? (100.0 / System.Math.Abs(price) + 1.0) : (price / 100.0 + 1.0));
		return string.Format(culture, " {0:0.00}", decimalOdds);
	}

	private static string GetHongKongFormattedPrice(int price, System.Globalization.CultureInfo culture)
	{
		double hongKongOdds = ((price <= 0) ? (100.0 / System.Math.Abs(price) + 1.0) : (price / 100.0 + 1.0));
		// Decimal odds less one, e.g. -110 gives " 0.91".
		hongKongOdds -= 1.0;
		return string.Format(culture, " {0:0.00}", hongKongOdds);
	}

	private string GetFractionalDescription(int price)
	{
		// Linear scan of the dictionary; a missing price yields a default pair with a null Value,
		// which selects the reduction below.
		KeyValuePair<int, string> conversion = _oddsConversion.FirstOrDefault(x => x.Key == price);
		if (conversion.Value != null)
		{
			string[] fraction = conversion.Value.Split('/');
			return $"&nbsp;<SUP>{fraction[0]:s}</SUP>/<SUB>{fraction[1]:s}</SUB>";
		}
		// Reduces price over 100 by their GCD, inverted for negative prices: +135 gives "27/20",
		// and -130 gives "10/13".
		int divisor = FindGreatestCommonDivisor(System.Math.Abs(price), 100);
		if (price > 0)
		{
			return $"&nbsp;<SUP>{price / divisor:0}</SUP>/<SUB>{100 / divisor:0}</SUB>";
		}
		return $"&nbsp;<SUP>{100 / divisor:0}</SUP>/<SUB>{System.Math.Abs(price / divisor):0}</SUB>";
	}

	public static int GetPlayValue(MarketType marketType, OddSide side)
	{
		// Results range 0–5: Moneyline 4, Spread 0, any other type 2, plus one for Home or Under,
		// e.g. a Spread Home odd gives 1.
		int playValue = marketType switch
		{
			MarketType.Moneyline => 4,
			MarketType.Spread => 0,
			_ => 2,
		};
		if (side == OddSide.Home || side == OddSide.Under)
		{
			playValue++;
		}
		return playValue;
	}

	/// <summary>
	/// The Euclidean greatest common divisor. The swap keeps a as the
	/// larger input, so the first remainder is taken against the smaller one.
	/// </summary>
	private static int FindGreatestCommonDivisor(int a, int b)
	{
		if (b > a)
		{
			int smaller = a;
			a = b;
			b = smaller;
		}
		a = System.Math.Abs(a);
		b = System.Math.Abs(b);
		while (b != 0)
		{
			int remainder = a % b;
			a = b;
			b = remainder;
		}
		return a;
	}
}

/*
 * Builds the point-purchase options for a betting line. Starting from a line and price, it moves
 * the line half a point at a time up to a per-sport cap and prices each step with GetBuyPoints.
 * Each accepted step feeds its new line and odds into the next, so the options are cumulative, and
 * the first rejected step ends the list. The store also holds profile limits, game types, a line
 * type id and a period flag through plain setters; GetBuyPointsData reads none of these and works
 * only from its arguments.
 */
using System.Globalization;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services;

public class BuyPointStore : IBuyPointStore
{
    private readonly ILineDescriptionGenerator _lineDescriptionGenerator;

    public BuyPointStore(ILineDescriptionGenerator lineDescriptionGenerator)
    {
        _lineDescriptionGenerator = lineDescriptionGenerator;
    }
    
    /// <summary>
    /// Player profile limit straight
    /// </summary>
    public PlayerProfileStraightLimit[] PlayerProfileStraightLimit { get; set; }

    /// <summary>
    /// Player profile game type
    /// </summary>
    public PlayerProfileGameType[] PlayerProfileGameType { get; set; }

    /// <summary>
    /// Buy points in periods
    /// </summary>
    public bool BuyPointsInPeriods { get; set; }

    public int LineTypeId {  get; set; }

    public void SetLineTypeId(int lineTypeId)
    {
        LineTypeId = lineTypeId;
    }

    public void SetBuyPointsInPeriods(bool buyPointsInPeriods)
    {
        BuyPointsInPeriods = buyPointsInPeriods;
    }

    public void SetPlayerProfileGameType(PlayerProfileGameType[] playerProfileGameType)
    {
        PlayerProfileGameType = playerProfileGameType;
    }

    public void SetPlayerProfileStraightLimit(PlayerProfileStraightLimit[] playerProfileStraightLimit)
    {
        PlayerProfileStraightLimit = playerProfileStraightLimit;
    }

    /// <summary>
    /// Returns one BuyPoints per accepted half-point step plus a zero-point entry, sorted by
    /// Points. If the cap is below 0.5, only the zero entry is returned.
    /// </summary>
    public IEnumerable<BuyPoints> GetBuyPointsData(PlayerProfileStraightLimit buyPointsSportProfileInfo, int play,
        float line, int price, bool isTotal, CWagerType wagerType)
    {
        // When play is 2 the line is negated before pricing, so 3.5 becomes -3.5.
        if (play == 2)
        {
            line *= -1;
        }

        // The cap is the spread maximum, or the total maximum for totals. For the wager types
        // below it is lowered to the parlay maximum if that is smaller.
        double maxPoints = buyPointsSportProfileInfo.SpreadPointsPurchaseMax;
        double totalMaxPoints = buyPointsSportProfileInfo.TotalPointsPurchaseMax;
        double parlayMaxPoints = buyPointsSportProfileInfo.PL_MaxBuyPoints;
        if (isTotal)
        {
            maxPoints = totalMaxPoints;
        }

        bool isParlayOrTeaser = wagerType switch
        {
            CWagerType.Parlay or CWagerType.Reverse or CWagerType.ParlayTease or CWagerType.StraightTease => true,
            _ => false
        };
        if (isParlayOrTeaser)
        {
            if (parlayMaxPoints < maxPoints)
                maxPoints = parlayMaxPoints;
        }

        // The loop counts purchased points from 0.5 up to maxPoints. With a cap of 2 it tries 0.5,
        // 1, 1.5 and 2.
        float totalBuyPoints = 0.5f;
        float newPoints = 0.0f;
        int newOdds = price;
        var options = new List<CBuyPoints>();
        while (maxPoints >= totalBuyPoints)
        {
            (bool valid, float stepPoints, int stepOdds) = GetBuyPoints(buyPointsSportProfileInfo, totalBuyPoints, isTotal,
                buyPointsSportProfileInfo.IdSport, line, price, 0.5f, newPoints, newOdds);
            newPoints = stepPoints;
            newOdds = stepOdds;
            if (!valid)
            {
                // A rejected step pushes the counter past the cap, so no later step is tried.
                totalBuyPoints = (float)(maxPoints + 0.5);
            }
            else
            {
                // Labels use the HTML half entity: 0.5 shows as "&frac12;", 1.5 as "1&frac12;", 2
                // as "2".
                string points = totalBuyPoints.ToString(CultureInfo.InvariantCulture);
                if (totalBuyPoints == 0.5f)
                {
                    points = "&frac12;";
                }
                else if (points.Contains('.'))
                {
                    points = Math.Floor(totalBuyPoints) + "&frac12;";
                }
                
                options.Add(new CBuyPoints(totalBuyPoints,
                    _lineDescriptionGenerator.GetFullDescriptionForLineAndPrice(newOdds,
                        play, buyPointsSportProfileInfo.IdSport, newPoints), points, newOdds));

                // The next step starts from this step's line and odds, so each option builds on
                // all earlier ones.
                line = newPoints;
                price = newOdds;
                totalBuyPoints += 0.5f;
            }
        }

        // The appended zero-point entry has no description or price. All purchased points are at
        // least 0.5, so ordering puts the zero entry first.
        var buyPointsModel = options
            .Select(g => new BuyPoints
                { Points = g.BuyPoints, LineDesc = g.LineDesc, NewPrice = g.NewPrice }).Append(new BuyPoints
                { Points = 0.0f });
        return buyPointsModel.OrderBy(x => x.Points);
    }

    /// <summary>
    /// Prices one half-point step on top of the current line and odds. A surcharge of zero or less,
    /// or any exception, gives Valid false, and the passed newPoints and newOdds are returned
    /// unchanged.
    /// </summary>
    private static (bool Valid, float newPoints, int newOdds) GetBuyPoints(
        PlayerProfileStraightLimit sportStraightLimits, float totalBuyPoints, bool isTotal, string idSport,
        float points, int odds, float buyPoints, float newPoints, int newOdds)
    {
        var success = true;
        var surchargeTwiceMultiplier = 1;
        var surchargePoints = 0;
        // Half-point price and default juice come from the spread settings, or from the total
        // settings when isTotal is set.
        var price = (short)sportStraightLimits.SpreadPriceHalfPoints;
        var juiceDefault = (short)sportStraightLimits.SpreadJuiceDefault;
        if (isTotal)
        {
            price = (short)sportStraightLimits.TotalPriceHalfPoints;
            juiceDefault = (short)sportStraightLimits.TotalJuiceDefault;
        }
        
        try
        {
            switch (idSport)
            {
                case "NFL":
                case "CFB":
                    // Handle football 3's and 7's purchase
                    double absolutePoints = points;
                    // Around 3 and 7, a surcharge is set only when the matching CanBuy flag allows
                    // that exact line. Otherwise it stays 0 and the step is rejected. With price
                    // 10, On3Surcharge 15 and SurchargeTwice_3pts set, a line of 2.5 costs 10 + 15
                    // × 2 = 40.
                    if (absolutePoints is 2.5 or 3 or -3.5 or -3)
                    {
                        // Collect data about surcharges
                        if (sportStraightLimits.SurchargeTwice_3pts)
                        {
                            surchargeTwiceMultiplier = 2;
                        }

                        // The 2.5/-3.5
                        if (sportStraightLimits.CanBuyOn3)
                        {
                            if (points is 2.5f or -3.5f)
                            {
                                surchargePoints = price + sportStraightLimits.On3Surcharge * surchargeTwiceMultiplier;
                            }
                        }

                        // The 3/3
                        if (sportStraightLimits.CanBuyOff3)
                        {
                            if (points is 3 or -3)
                            {
                                surchargePoints = price + sportStraightLimits.Off3Surcharge * surchargeTwiceMultiplier;
                            }
                        }
                    }
                    else if (absolutePoints is 6.5 or 7 or -7.5 or -7)
                    {
                        // Collect data about surcharges
                        if (sportStraightLimits.SurchargeTwice_7pts)
                        {
                            surchargeTwiceMultiplier = 2;
                        }

                        // The 6.5/-7.5
                        if (sportStraightLimits.CanBuyOn7)
                        {
                            if (points is 6.5f or -7.5f)
                            {
                                surchargePoints = price + sportStraightLimits.On7Surcharge * surchargeTwiceMultiplier;
                            }
                        }

                        // The 7/7
                        if (sportStraightLimits.CanBuyOff7)
                        {
                            if (points is 7 or -7)
                            {
                                surchargePoints = price + sportStraightLimits.Off7Surcharge * surchargeTwiceMultiplier;
                            }
                        }
                    }
                    else
                    {
                        // Normal case
                        surchargePoints = (int)Math.Floor(buyPoints / 0.5f * price);
                    }

                    break;
                default:
                    surchargePoints = (int)Math.Floor(buyPoints / 0.5f * price);
                    break;
            }

            // Surcharge extra for more than one point
            if (totalBuyPoints > 0.5f)
            {
                if (juiceDefault != 0)
                {
                    surchargePoints += (int)((totalBuyPoints - 0.5f) / 0.5f * juiceDefault);
                }
            }

            if (surchargePoints <= 0)
            {
                success = false;
            }
            else
            {
                newPoints = points + buyPoints;
                // With SkipHalfPoint, a line of -1 moves to 0 and a line of 0 moves to 1, skipping
                // the half-point values.
                if (sportStraightLimits.SkipHalfPoint)
                {
                    if (points is -1 or 0)
                    {
                        newPoints += 0.5f;
                    }
                }

                // Figure side of zero for odds
                if (odds <= 0 || odds - surchargePoints >= 100)
                {
                    newOdds = odds - surchargePoints;
                }
                else
                {
                    // When positive odds would fall below 100, the rest of the surcharge carries
                    // over to the negative side. +105 with 20 leaves 15, giving 115 and then -115.
                    surchargePoints -= odds - 100;
                    odds = 100 + surchargePoints;
                    newOdds = odds *= -1;
                }
            }
        }
        catch (Exception)
        {
            success = false;
        }

        return (success, newPoints, newOdds);
    }
}

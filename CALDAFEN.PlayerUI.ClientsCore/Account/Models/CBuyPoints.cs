/*
 * Holds one buy-points option that is fixed once built: the constructor sets all four init-only
 * properties, and the class is marked for runtime serialization.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

[Serializable]
public class CBuyPoints
{
    #region Constructors
    /// <summary>
    /// The first parameter, buyPoints, is assigned third, so callers must follow the parameter
    /// order.
    /// </summary>
    public CBuyPoints(float buyPoints, string lineDesc, string buyPointsDesc, int newPrice)
    {
        this.LineDesc = lineDesc;
        this.BuyPointsDesc = buyPointsDesc;
        this.BuyPoints = buyPoints;
        this.NewPrice = newPrice;
    }
    #endregion

    #region Properties
    public string LineDesc { get; init; }
    public string BuyPointsDesc { get; init; }
    public float BuyPoints { get; init; }
    public int NewPrice { get; init; }
    #endregion
}

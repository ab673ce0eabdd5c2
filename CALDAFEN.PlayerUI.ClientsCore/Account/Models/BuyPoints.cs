namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// BuyPoints
/// </summary>
public record BuyPoints
{
    #region Constructors
    /// <summary>
    /// Copies an existing BuyPoints
    /// </summary>
    /// <param name="original">An existing BuyPoints</param>
    protected BuyPoints(BuyPoints original)
    {
        // Any property left out here would be reset to its default in copies made with `with`.
        Points = original.Points;
        LineDesc = original.LineDesc;
        NewPrice = original.NewPrice;
    }

    /// <summary>
    /// Make a BuyPoints object
    /// </summary>
    public BuyPoints()
    {
        // LineDesc starts empty rather than null on a new instance. A copy takes the original's
        // value, null included.
        LineDesc = string.Empty;
    }
    #endregion
    #region Properties
    public float Points { get; set; }
    public string LineDesc { get; set; }
    public int NewPrice { get; set; }
    #endregion
}

namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

public class FeaturesSettings
{
    public bool AllowLive { get; set; }
    /// <summary>
    /// Identifiers from the ThirdPartyServices catalogue that this site offers.
    /// </summary>
    public string[] ThirdPartyServices { get; set; } = [];
    public LogosSettings LogosSettings { get; set; } = new();
    public bool DisplayMyAccountSection { get; set; }
    public bool DisplayLottoOpenBets { get; set; }
    public string CashierSiteKey { get; set; } = "";
    public string CasinoBSGClientId { get; set; } = "";
}

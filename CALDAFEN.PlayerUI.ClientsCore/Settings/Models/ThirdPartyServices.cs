/*
 * Defines each partner service once, as a static instance. Each instance pairs a route identifier
 * and a label with a lambda that asks IThirdPartyService for a login using the signed-in player's
 * id. Casino and Cashier also pass a key from FeaturesSettings. GetThirdPartiesDefinitions maps
 * the identifiers a site configures to these instances through the private _all array, which is
 * the only catalogue the lookup searches.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

/// <summary>
/// The partner services a site can offer (FeaturesSettings.ThirdPartyServices names them).
/// </summary>
public static class ThirdPartyServices
{
    public static readonly ThirdPartyService LiveBetting = new()
    {
        Identifier = "live-betting", Label = "Live Betting", Highlight = true,
        ServiceAccessorInvoker = (service, user, _) => service.GetLoginLiveBettingAsync(user.User.Id)
    };

    public static readonly ThirdPartyService LiveBettingUltra = new()
    {
        Identifier = "live-betting-ultra", Label = "Live Betting Ultra",
        ServiceAccessorInvoker = (service, user, _) => service.GetLoginLiveBettingUltraAsync(user.User.Id)
    };

    /// <summary>
    /// Has the same label as LiveBetting; only the identifier tells the two apart.
    /// </summary>
    public static readonly ThirdPartyService LiveBettingPrime = new()
    {
        Identifier = "live-betting-prime", Label = "Live Betting",
        ServiceAccessorInvoker = (service, user, _) => service.GetLoginLiveBettingPrimeAsync(user.User.Id)
    };

    public static readonly ThirdPartyService Casino = new()
    {
        Identifier = "casino", Label = "Casino",
        ServiceAccessorInvoker = (service, user, settings) => service.GetLoginCasinoBSGAsync(user.User.Id, settings.FeaturesSettings.CasinoBSGClientId)
    };

    /// <summary>
    /// The only accessor that awaits: it returns UrlDesktop from the result. The ! only silences
    /// the nullable warning, so a null result still yields null.
    /// </summary>
    public static readonly ThirdPartyService VirtualCasino = new()
    {
        Identifier = "virtual-casino", Label = "Virtual Casino",
        ServiceAccessorInvoker = async (service, user, _) => (await service.GetLoginVirtualCasinoAsync(user.User.Id))?.UrlDesktop!
    };

    public static readonly ThirdPartyService LiveCasino = new()
    {
        Identifier = "live-casino", Label = "Live Casino",
        ServiceAccessorInvoker = (service, user, _) => service.GetLoginLiveCasinoAsync(user.User.Id)
    };

    public static readonly ThirdPartyService RaceBook = new()
    {
        Identifier = "racebook", Label = "Racebook",
        ServiceAccessorInvoker = (service, user, _) => service.GetLoginRaceBookAsync(user.User.Id)
    };

    public static readonly ThirdPartyService Lotto = new()
    {
        Identifier = "lotto", Label = "Lotto",
        ServiceAccessorInvoker = (service, user, _) => service.GetLoginLottoAsync(user.User.Id)
    };

    public static readonly ThirdPartyService PropBuilder = new()
    {
        Identifier = "prop-builder", Label = "Prop Builder",
        ServiceAccessorInvoker = (service, user, _) => service.GetLoginPropBuilderAsync(user.User.Id)
    };

    public static readonly ThirdPartyService Cashier = new()
    {
        Identifier = "cashier", Label = "Cashier",
        ServiceAccessorInvoker = (service, user, settings) => service.GetLoginCashierFernandoAsync(user.User.Id, settings.FeaturesSettings.CashierSiteKey)
    };

    /// <summary>
    /// A service left out of this array cannot be found by identifier, even though its field
    /// exists. The fields above are initialised first because static initialisers run in file
    /// order. The lookup takes the first exact, case-sensitive match, so ["casino", "x", "lotto"]
    /// gives Casino and then Lotto.
    /// </summary>
    private static readonly ThirdPartyService[] _all =
        [LiveBetting, LiveBettingUltra, LiveBettingPrime, Casino, VirtualCasino, LiveCasino, RaceBook, Lotto, PropBuilder, Cashier];

    /// <summary>
    /// The definitions of the given identifiers, in their order; unknown identifiers are skipped.
    /// </summary>
    public static List<ThirdPartyService> GetThirdPartiesDefinitions(params string[] identifiers) =>
        identifiers.Select(id => _all.FirstOrDefault(service => service.Identifier == id))
            .OfType<ThirdPartyService>()
            .ToList();
}

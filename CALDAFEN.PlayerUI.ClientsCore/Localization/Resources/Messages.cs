/*
 * Lists the resource keys the UI looks up, as constants, so a mistyped name fails to compile
 * instead of showing a raw key. Each value is its own name, so renaming a constant renames the
 * key, and the entries in every .resx file have to be renamed with it. Sport names are not listed
 * here: GetSportSlugValue builds their keys at run time as "Sport_" plus the slug and falls back
 * to the slug itself.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;

/// <summary>
/// Keys of Messages.resx (Messages.es.resx for Spanish); each constant equals its own name.
/// The class also names the resources for IStringLocalizer&lt;Messages&gt;.
/// </summary>
public class Messages
{
    public const string AllSports_MainGames = nameof(AllSports_MainGames);
    /// <summary>
    /// Resource lookup is case-sensitive by default, so these names must match the .resx entries
    /// letter for letter, spelling included.
    /// </summary>
    public const string ContactPage_ListItem_BestIndustryOdds = nameof(ContactPage_ListItem_BestIndustryOdds);
    public const string ContactPage_ListItem_ClerkExperience = nameof(ContactPage_ListItem_ClerkExperience);
    public const string ContactPage_ListItem_DepositsAndPayouts = nameof(ContactPage_ListItem_DepositsAndPayouts);
    public const string ContactPage_ListItem_ExpandingBussiness = nameof(ContactPage_ListItem_ExpandingBussiness);
    public const string ContactPage_ListItem_ManagingStaff = nameof(ContactPage_ListItem_ManagingStaff);
    public const string ContactPage_ListItem_Phone = nameof(ContactPage_ListItem_Phone);
    public const string ContactPage_ListItem_SELDAVEXGaming = nameof(ContactPage_ListItem_SELDAVEXGaming);
    public const string ContactPage_ListItem_Satisfying = nameof(ContactPage_ListItem_Satisfying);
    public const string ContactPage_ListItem_SupportingCostumers = nameof(ContactPage_ListItem_SupportingCostumers);
    public const string ContactPage_ListItem_WageringOpportunities = nameof(ContactPage_ListItem_WageringOpportunities);
    /// <summary>
    /// The lowercase tail after Tab_ is part of the key, so it has to stay exactly as the .resx
    /// files spell it.
    /// </summary>
    public const string LeaguePage_Tab_futures = nameof(LeaguePage_Tab_futures);
    public const string LeaguePage_Tab_games = nameof(LeaguePage_Tab_games);
    public const string LeaguePage_Tab_live = nameof(LeaguePage_Tab_live);
    public const string LeaguePage_Tab_second_half = nameof(LeaguePage_Tab_second_half);
    public const string LottoSection_NotLoggedIn_Text = nameof(LottoSection_NotLoggedIn_Text);
    public const string LottoSection_NotLoggedIn_Title = nameof(LottoSection_NotLoggedIn_Title);
    public const string MainNavMenu_Live = nameof(MainNavMenu_Live);
    public const string MobileDrawer_Account = nameof(MobileDrawer_Account);
    /// <summary>
    /// These keys also have lowercase tails, and the same exact-match rule applies to them.
    /// </summary>
    public const string MyBets_Tabs_active = nameof(MyBets_Tabs_active);
    public const string MyBets_Tabs_settled = nameof(MyBets_Tabs_settled);
    public const string NavigationItem_Contact = nameof(NavigationItem_Contact);
    public const string ThirdPartyPage_GoHome = nameof(ThirdPartyPage_GoHome);
    public const string ThirdPartyPage_More = nameof(ThirdPartyPage_More);
    public const string ThirdPartyPage_NotLoggedIn_Text = nameof(ThirdPartyPage_NotLoggedIn_Text);
    public const string ThirdPartyPage_NotLoggedIn_Title = nameof(ThirdPartyPage_NotLoggedIn_Title);
    public const string ThirdPartyPage_PermissionError_Text = nameof(ThirdPartyPage_PermissionError_Text);
    public const string ThirdPartyPage_PermissionError_Title = nameof(ThirdPartyPage_PermissionError_Title);
    /// <summary>
    /// The order of constants in this class has no effect on lookup; only the string values matter.
    /// </summary>
    public const string Header_SignIn = nameof(Header_SignIn);
    public const string Header_SignOut = nameof(Header_SignOut);
    public const string Header_Balance = nameof(Header_Balance);
    public const string Header_DarkMode = nameof(Header_DarkMode);
    public const string Footer_Rights = nameof(Footer_Rights);
    public const string MainNavMenu_Popular = nameof(MainNavMenu_Popular);
    public const string MainNavMenu_Sports = nameof(MainNavMenu_Sports);
    public const string NavigationItem_Home = nameof(NavigationItem_Home);
    public const string NavigationItem_AllSports = nameof(NavigationItem_AllSports);
    /// <summary>
    /// NavigationItem_MyBets and NavigationItem_Disclaimer are the titles of Constants.OtherLinks.
    /// NavbarLink.Title stores the key rather than the text, so the text follows whatever culture
    /// is current when it is looked up.
    /// </summary>
    public const string NavigationItem_MyBets = nameof(NavigationItem_MyBets);
    public const string NavigationItem_More = nameof(NavigationItem_More);
    public const string NavigationItem_Disclaimer = nameof(NavigationItem_Disclaimer);
    /// <summary>
    /// Read by GetAgentsLinkTitle and GetPromotionsLinkTitle in MessagesCultureHelpers.
    /// </summary>
    public const string NavigationItem_Agents = nameof(NavigationItem_Agents);
    public const string NavigationItem_Promotions = nameof(NavigationItem_Promotions);
    public const string NotFound_GoHome = nameof(NotFound_GoHome);
    public const string HomePage_Title = nameof(HomePage_Title);
    public const string HomePage_Empty = nameof(HomePage_Empty);
    public const string HomePage_Error = nameof(HomePage_Error);
    /// <summary>
    /// Betslip keys, grouped by slip type: parlay, teaser, round robin, if-bet and fill-open.
    /// </summary>
    public const string Betslip_Title = nameof(Betslip_Title);
    public const string Betslip_Empty = nameof(Betslip_Empty);
    public const string Betslip_Risk = nameof(Betslip_Risk);
    public const string Betslip_ToWin = nameof(Betslip_ToWin);
    public const string Betslip_TotalRisk = nameof(Betslip_TotalRisk);
    public const string Betslip_TotalToWin = nameof(Betslip_TotalToWin);
    public const string Betslip_Place = nameof(Betslip_Place);
    public const string Betslip_SignIn = nameof(Betslip_SignIn);
    public const string Betslip_Remove = nameof(Betslip_Remove);
    public const string Betslip_BuyPoints = nameof(Betslip_BuyPoints);
    public const string Betslip_NoBuyPoints = nameof(Betslip_NoBuyPoints);
    public const string Betslip_OpenSpots = nameof(Betslip_OpenSpots);
    public const string Betslip_ParlayEmpty = nameof(Betslip_ParlayEmpty);
    public const string Betslip_ParlayLegsLimit = nameof(Betslip_ParlayLegsLimit);
    public const string Betslip_ParlayRefused = nameof(Betslip_ParlayRefused);
    public const string Betslip_TeaserEmpty = nameof(Betslip_TeaserEmpty);
    public const string Betslip_TeaserOption = nameof(Betslip_TeaserOption);
    public const string Betslip_TeaserPoints = nameof(Betslip_TeaserPoints);
    public const string Betslip_TeaserNeeds = nameof(Betslip_TeaserNeeds);
    public const string Betslip_RoundRobinEmpty = nameof(Betslip_RoundRobinEmpty);
    public const string Betslip_RoundRobinBy = nameof(Betslip_RoundRobinBy);
    public const string Betslip_RoundRobinParlay = nameof(Betslip_RoundRobinParlay);
    /// <summary>
    /// Betslip_IfBetType and its four suffixed variants are separate keys; nothing here builds one
    /// from another.
    /// </summary>
    public const string Betslip_IfBetType = nameof(Betslip_IfBetType);
    public const string Betslip_IfBetType_IfWin = nameof(Betslip_IfBetType_IfWin);
    public const string Betslip_IfBetType_IfAction = nameof(Betslip_IfBetType_IfAction);
    public const string Betslip_IfBetType_ReverseWin = nameof(Betslip_IfBetType_ReverseWin);
    public const string Betslip_IfBetType_ReverseAction = nameof(Betslip_IfBetType_ReverseAction);
    public const string Betslip_IfBetCount = nameof(Betslip_IfBetCount);
    public const string Betslip_FillOpenEmpty = nameof(Betslip_FillOpenEmpty);
    /// <summary>
    /// Keys for the result of a posted wager and the title for pending bets.
    /// </summary>
    public const string Wagering_Placed = nameof(Wagering_Placed);
    public const string Wagering_Refused = nameof(Wagering_Refused);
    public const string Pending_Title = nameof(Pending_Title);
}

namespace CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;

/// <summary>
/// Keys of Messages.resx (Messages.es.resx for Spanish); each constant equals its own name.
/// The class also names the resources for IStringLocalizer&lt;Messages&gt;.
/// </summary>
public class Messages
{
    public const string AllSports_MainGames = nameof(AllSports_MainGames);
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
    public const string LeaguePage_Tab_futures = nameof(LeaguePage_Tab_futures);
    public const string LeaguePage_Tab_games = nameof(LeaguePage_Tab_games);
    public const string LeaguePage_Tab_live = nameof(LeaguePage_Tab_live);
    public const string LeaguePage_Tab_second_half = nameof(LeaguePage_Tab_second_half);
    public const string LottoSection_NotLoggedIn_Text = nameof(LottoSection_NotLoggedIn_Text);
    public const string LottoSection_NotLoggedIn_Title = nameof(LottoSection_NotLoggedIn_Title);
    public const string MainNavMenu_Live = nameof(MainNavMenu_Live);
    public const string MobileDrawer_Account = nameof(MobileDrawer_Account);
    public const string MyBets_Tabs_active = nameof(MyBets_Tabs_active);
    public const string MyBets_Tabs_settled = nameof(MyBets_Tabs_settled);
    public const string NavigationItem_Contact = nameof(NavigationItem_Contact);
    public const string ThirdPartyPage_GoHome = nameof(ThirdPartyPage_GoHome);
    public const string ThirdPartyPage_More = nameof(ThirdPartyPage_More);
    public const string ThirdPartyPage_NotLoggedIn_Text = nameof(ThirdPartyPage_NotLoggedIn_Text);
    public const string ThirdPartyPage_NotLoggedIn_Title = nameof(ThirdPartyPage_NotLoggedIn_Title);
    public const string ThirdPartyPage_PermissionError_Text = nameof(ThirdPartyPage_PermissionError_Text);
    public const string ThirdPartyPage_PermissionError_Title = nameof(ThirdPartyPage_PermissionError_Title);
    public const string Header_SignIn = nameof(Header_SignIn);
    public const string Header_SignOut = nameof(Header_SignOut);
    public const string Header_Balance = nameof(Header_Balance);
    public const string Header_DarkMode = nameof(Header_DarkMode);
    public const string Footer_Rights = nameof(Footer_Rights);
    public const string MainNavMenu_Popular = nameof(MainNavMenu_Popular);
    public const string MainNavMenu_Sports = nameof(MainNavMenu_Sports);
    public const string NavigationItem_Home = nameof(NavigationItem_Home);
    public const string NavigationItem_AllSports = nameof(NavigationItem_AllSports);
    public const string NavigationItem_MyBets = nameof(NavigationItem_MyBets);
    public const string NavigationItem_More = nameof(NavigationItem_More);
    public const string NavigationItem_Disclaimer = nameof(NavigationItem_Disclaimer);
    public const string NavigationItem_Agents = nameof(NavigationItem_Agents);
    public const string NavigationItem_Promotions = nameof(NavigationItem_Promotions);
    public const string NotFound_GoHome = nameof(NotFound_GoHome);
    public const string HomePage_Title = nameof(HomePage_Title);
    public const string HomePage_Empty = nameof(HomePage_Empty);
    public const string HomePage_Error = nameof(HomePage_Error);
}

/*
 * Runs the shell layout around every page. It builds the MudBlazor theme from the app color
 * settings once those settings have loaded, and re-renders when dark mode or the culture changes.
 * On navigation it minimizes the frame on service pages and turns a browser orientation block on
 * or off through JavaScript. Whether live fixtures are offered depends on a feature flag and on
 * the signed-in player's live profile. After each render it asks JavaScript to resize the left
 * navbar fill.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Utilities;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Services;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;

namespace CALDAFEN.PlayerUI.WebClient.Layouts;

public partial class BaseLayout
{
	/// <summary>
	/// True while the current URI contains "/services/"; only UpdateMinimizeStatus sets it.
	/// </summary>
	private bool _minimize;
	private MudTheme _theme;
	private bool _darkMode;
	/// <summary>
	/// Records whether the block call has been sent, so that block and allow calls alternate and
	/// each is sent once per change of page kind.
	/// </summary>
	private bool _browserOrientationErrorBlocked;

	[Inject]
	private IAppSettingsService? AppSettings { get; set; }

	[Inject]
	private IJSRuntime? JSRuntime { get; set; }

	[Inject]
	private NavigationManager? NavigationManager { get; set; }

	[Inject]
	private IUserService? UserService { get; set; }

	[Inject]
	private IWagerTypesStore? WagerTypesStore { get; set; }

	/// <summary>
	/// A disabled feature flag always wins. Otherwise anonymous users get live, and signed-in users
	/// get it only when their live profile exists with EnableLive true; a missing profile gives
	/// false.
	/// </summary>
	private bool AllowLive
	{
		get
		{
			if (!AppSettings!.FeaturesSettings.AllowLive)
				return false;

			return UserService!.IsAuthenticated
				? WagerTypesStore!.PlayerLiveProfile?.EnableLive == true
				: true;
		}
	}

	/// <summary>
	/// When live is allowed this selects Both, otherwise MainMarket only.
	/// </summary>
	private FixtureTypeRequest FixtureTypeRequest => AllowLive ? FixtureTypeRequest.Both : FixtureTypeRequest.MainMarket;

	protected override async Task OnInitializedAsync()
	{
		// Subscribed before the await so a navigation during settings load still updates the
		// frame; the handler is never removed.
		NavigationManager!.LocationChanged += NavigationManager_LocationChanged;

		// Sets the minimize state from the starting URI, because LocationChanged fires only on
		// later navigations.
		UpdateMinimizeStatus();

		if (AppSettings is not null)
		{
			LocalizationManager.CultureChanged += LocalizationManager_CultureChanged;

			// Awaited before DarkModeEnabled and the color settings are read, since this code
			// reads them as loaded only after this call.
			await AppSettings.InitializeAsync();

			_darkMode = AppSettings.DarkModeEnabled;
			AppSettings.DarkModeStatusChanged += AppSettings_DarkModeStatusChanged;

			var colors = AppSettings.AppColorSettings;

			_theme = new MudTheme()
			{
				PaletteLight = new PaletteLight
				{
					Primary = colors.LightPalette.Primary,
					PrimaryLighten = colors.LightPalette.PrimaryLighten,
					Background = colors.LightPalette.Background,
					Secondary = colors.LightPalette.Secondary,
					SecondaryLighten = colors.LightPalette.SecondaryLighten,
					SecondaryDarken = colors.LightPalette.Secondary,
					Tertiary = colors.LightPalette.Tertiary,
					TextPrimary = colors.LightPalette.TextPrimary,
					PrimaryContrastText = colors.LightPalette.PrimaryContrastText,
					TextSecondary = colors.LightPalette.TextSecondary,
					TertiaryContrastText = colors.LightPalette.TertiaryContrastText,
					TextDisabled = colors.LightPalette.TextDisabled,
					Surface = colors.LightPalette.PrimaryLighten,
					AppbarBackground = colors.LightPalette.AppbarBackground,
					AppbarText = colors.LightPalette.AppbarText,
					ActionDisabled = colors.LightPalette.ActionDisabled,
					ActionDisabledBackground = colors.LightPalette.ActionDisabledBackground,
					Warning = colors.LightPalette.Warning,
					Divider = colors.LightPalette.Divider,
					Info = colors.LightPalette.Info,
					Success = colors.LightPalette.Success,
					TableHover = new MudColor("#939393"),
					TableLines = colors.LightPalette.Divider,
					BackgroundGray = colors.LightPalette.BackgroundGrey,
					DrawerBackground = colors.LightPalette.DrawerBackground,
					DrawerText = colors.LightPalette.DrawerText
				},
				LayoutProperties = new()
				{
					AppbarHeight = "102px"
				},
				Typography = new()
				{
					Default = new Default() { FontFamily = new[] { "ProximaNova", "Roboto", "Helvetica", "Arial", "sans-serif" } }
				}
			};

			// The dark palette is added only when dark mode is allowed and a dark palette is
			// configured; otherwise the theme gets only the light palette from these settings.
			if (AppSettings.AppColorSettings.AllowDarkMode && colors.DarkPalette != null)
			{
				_theme.PaletteDark = new PaletteDark
				{
					Primary = colors.DarkPalette.Primary,
					PrimaryLighten = colors.DarkPalette.PrimaryLighten,
					Background = colors.DarkPalette.Background,
					Secondary = colors.DarkPalette.Secondary,
					SecondaryLighten = colors.DarkPalette.SecondaryLighten,
					Tertiary = colors.DarkPalette.Tertiary,
					TextPrimary = colors.DarkPalette.TextPrimary,
					PrimaryContrastText = colors.DarkPalette.PrimaryContrastText,
					TextSecondary = colors.DarkPalette.TextSecondary,
					TertiaryContrastText = colors.DarkPalette.TertiaryContrastText,
					TextDisabled = colors.DarkPalette.TextDisabled,
					Surface = colors.DarkPalette.PrimaryLighten,
					AppbarBackground = colors.DarkPalette.AppbarBackground,
					AppbarText = colors.DarkPalette.AppbarText,
					ActionDisabled = colors.DarkPalette.ActionDisabled,
					ActionDisabledBackground = colors.DarkPalette.ActionDisabledBackground,
					Warning = colors.DarkPalette.Warning,
					Divider = colors.DarkPalette.Divider,
					Info = colors.DarkPalette.Info,
					Success = colors.DarkPalette.Success,
					TableHover = new MudColor("#939393"),
					TableLines = colors.DarkPalette.Divider,
					BackgroundGray = colors.DarkPalette.BackgroundGrey,
					DrawerBackground = colors.DarkPalette.DrawerBackground,
					DrawerText = colors.DarkPalette.DrawerText
				};
			}
		}
	}

	/// <summary>
	/// Example: going to /more sends the block call, then /services/x sends nothing because the
	/// flag is already set, then /home sends the allow call and clears the flag.
	/// </summary>
	private async void NavigationManager_LocationChanged(object? sender, LocationChangedEventArgs e)
	{
		UpdateMinimizeStatus();

		if (e.Location.Contains("/services/") || e.Location.Contains("/more"))
		{
			if (_browserOrientationErrorBlocked)
				return;

			await JSRuntime!.InvokeVoidAsync("blockBrowserOrientationError");
			// The flag is set only after the await completes, so if the call throws, the flag
			// stays false and the next matching navigation tries again.
			_browserOrientationErrorBlocked = true;
		}
		else
		{
			if (_browserOrientationErrorBlocked)
			{
				await JSRuntime!.InvokeVoidAsync("allowBrowserOrientationError");
				_browserOrientationErrorBlocked = false;
			}
		}
	}

	/// <summary>
	/// On a services page this re-renders on every call; when leaving one, it re-renders only if
	/// the value actually changes from true to false.
	/// </summary>
	private void UpdateMinimizeStatus()
	{
		if (NavigationManager!.Uri.Contains("/services/"))
		{
			_minimize = true;
			StateHasChanged();
		}
		else
		{
			if (_minimize)
			{
				_minimize = false;
				StateHasChanged();
			}
		}
	}

	private void LocalizationManager_CultureChanged(object? sender, System.Globalization.CultureInfo e)
	{
		StateHasChanged();
	}

	private void AppSettings_DarkModeStatusChanged(object? sender, bool e)
	{
		// Reads the current value from the service rather than from the event argument, and falls
		// back to light mode if the service is absent.
		_darkMode = AppSettings?.DarkModeEnabled ?? false;
		StateHasChanged();
	}

	/// <summary>
	/// The resize handling is set up once, on the first render, while the resize call runs after
	/// every render so the fill follows layout changes.
	/// </summary>
	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (firstRender && JSRuntime is not null)
		{
			await JSRuntime.InvokeVoidAsync("initializeNavbarLeftFillResizing");
		}

		await JSRuntime!.InvokeVoidAsync("resizeNavbarLeftFill");
	}
}

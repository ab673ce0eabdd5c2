/*
 * Keeps the user's pushed odds, raises events when odds are pushed, pulled or cleared, and
 * refreshes those odds from event push notifications. The handler subscribed in the constructor
 * matches incoming odds to PushedOdds by Odd.Equals and copies price, line and status onto the
 * stored instances. Those odds are reported through OddsChanged, along with Off copies of pushed
 * odds missing from a market. GetOddUpdateAsync fetches one odd on demand, and AcceptOddMovements
 * is saved and restored under a per-user storage key.
 */
using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Services;

/// <summary>
/// Provides services for managing and manipulating odds within an event service, 
/// including the ability to push and pull odds, handle odd movements, and toggle acceptance of movements.
/// </summary>
public class OddMovementService : IOddMovementService, IStored
{
	public bool AcceptOddMovements { get; set; }
	public List<Odd> PushedOdds { get; private set; } = [];
	/// <summary>
	/// Events start with empty handlers, so Invoke works with no subscribers.
	/// </summary>
	public event EventHandler<Odd> OddPushed = (_, __) => { };
	public event EventHandler<Odd> OddPulled = (_, __) => { };
	public event EventHandler OddsCleared = (_, __) => { };
	public event EventHandler<Odd[]> OddsChanged = (_, __) => { };
	public event EventHandler PushedOddsUpdated = (_, __) => { };
	public event EventHandler SavedToStorage = (_, __) => { };
	public event EventHandler RestoredFromStorage = (_, __) => { };
	private readonly IEventService _eventService;
	private readonly IPushNotificationReceiver<Event> _pushNotificationReceiver;
	private readonly ILogger<OddMovementService> _logger;
	private const string _oddMovementStorageKey = "AcceptOddsMovements";

	public OddMovementService(IEventService eventService, IPushNotificationReceiver<Event> pushNotification, ILogger<OddMovementService> logger)
	{
		_eventService = eventService;
		_pushNotificationReceiver = pushNotification;
		_logger = logger;
		_pushNotificationReceiver.PushNotificationArrived += PushNotificationReceiver_PushNotificationArrived;
	}

	private void PushNotificationReceiver_PushNotificationArrived(object? sender, Event e)
	{
		if (e.Markets == null) return;

		List<Odd> updatedOdds = [];
		List<Odd> excludedOdds = [];

		foreach (Market market in e.Markets)
		{
			// Each incoming odd is copied with MarketId set from its market, because pushed odds
			// are matched per market by MarketId below.
			List<Odd> updatedOddsInMarket = market.Odds == null ? [] : [.. market.Odds.Select(odd => odd with { MarketId = market.Id })];

			// Pushed odds of this market with no equal in the update; Except also drops
			// duplicates.
			List<Odd> excludedOddsInMarket = [.. PushedOdds.Where(pushedOdd => pushedOdd.MarketId == market.Id).Except(updatedOddsInMarket)];

			// If any pushed odd dropped out, none of this market's updates are applied; only the
			// missing odds are reported, as Off copies below.
			if (excludedOddsInMarket.Count > 0)
			{
				_logger.LogInformation("Excluded {excludedOddsCount} pushed odds from the market {marketId} in event {eventId}", excludedOddsInMarket.Count, market.Id, e.Id);

				excludedOdds.AddRange(excludedOddsInMarket);
			}
			else
			{
				updatedOdds.AddRange(updatedOddsInMarket);
			}
			
		}

		List<Odd> updatableOdds = [];

		foreach (Odd pushedOdd in PushedOdds)
		{
			Odd? updatedOdd = updatedOdds.FirstOrDefault(odd => odd.Equals(pushedOdd));

			if (updatedOdd != null)
			{
				// Stored instances change in place, so anyone holding PushedOdds sees the new
				// values.
				pushedOdd.Price = updatedOdd.Price;
				pushedOdd.Line = updatedOdd.Line;
				pushedOdd.Status = updatedOdd.Status;

				updatableOdds.Add(pushedOdd);
			}
		}

		foreach (Odd excludedOdd in excludedOdds)
		{
			Odd? updatedOdd = PushedOdds.FirstOrDefault(odd => odd.Equals(excludedOdd));

			if (updatedOdd != null)
			{
				// Only a copy is marked Off; the stored odd keeps its own status.
				updatedOdd = updatedOdd with { Status = OddStatus.Off };
				updatableOdds.Add(updatedOdd);
			}
		}

		if (updatableOdds.Count > 0)
			OddsChanged.Invoke(this, updatableOdds.ToArray());
	}

	public bool PushOdd(Odd odd, bool triggerEvent = true)
	{
		// An equal odd already in the list is rejected with false and no event.
		if (PushedOdds.Contains(odd)) return false;

		PushedOdds.Add(odd);

		if (triggerEvent) OddPushed?.Invoke(this, odd);

		return true;
	}

	public bool PullOdd(Odd odd, bool triggerEvent = true)
	{
		// Buy points are cleared on the passed instance; Remove drops the first equal stored odd,
		// and true is returned even when none matched.
		odd.BuyPoints = null;
		odd.BuyPointsParlay = null;
		PushedOdds.Remove(odd);

		if (triggerEvent) OddPulled?.Invoke(this, odd);

		return true;
	}

	public bool PullAllOdds(bool triggerEvent = true)
	{
		foreach (Odd odd in PushedOdds)
		{
			odd.BuyPoints = null;
			odd.BuyPointsParlay = null;
		}
		
		PushedOdds.Clear();

		if (triggerEvent) OddsCleared?.Invoke(this, new EventArgs());

		return true;
	}

	public bool IsOddPushed(Odd odd) => PushedOdds.Any(o => o.Equals(odd));

	public async Task<Odd?> GetOddUpdateAsync(Odd currentOdd)
	{
		// A missing market, fixture or event falls back to 0 or Undefined instead of failing here.
		uint eventId = currentOdd.Market?.Fixture?.Event?.Id ?? 0;
		ulong fixtureId = currentOdd.Market?.Fixture?.Id ?? 0;
		MarketType marketType = currentOdd.Market?.Type ?? MarketType.Undefined;
		ushort periodNumber = currentOdd.Market?.PeriodNumber ?? 0;

		// Each lookup step returns null when it finds nothing; only EventNotFoundException is
		// caught, so other exceptions reach the caller.
		try
		{
			IEventManager? eventManager = await _eventService.GetEventAsync(eventId, fixtureId, marketType, periodNumber, FixtureTypeRequest.All);

			if (eventManager == null) return null;

			Fixture? fixture = eventManager.GetFixture(fixtureId);

			if (fixture == null) return null;

			Market? market = fixture.Markets?.FirstOrDefault(market => market.Type == marketType && market.PeriodNumber == periodNumber);

			if (market == null) return null;

			return market.Odds?.FirstOrDefault(odd => odd.Equals(currentOdd));
		}
		catch (EventNotFoundException)
		{
			_logger.LogInformation("The event with id: {eventId} was not found.", eventId);
			return null;
		}
	}

	public void NotifyChange() => PushedOddsUpdated?.Invoke(this, EventArgs.Empty);

	public async Task SaveToStorageAsync(ISecureStorageService secureStorageService, IUserService userService)
	{
		// E.g. user 42 gives "AcceptOddsMovements_42", signed out gives
		// "AcceptOddsMovements_default", and an authenticated user with no User object gives "_0".
		var userKey = userService.IsAuthenticated ? (userService.User?.Id ?? 0).ToString() : "default";
		var storageKey = $"{_oddMovementStorageKey}_{userKey}";

		await secureStorageService.SetValueAsync(storageKey, AcceptOddMovements);

		SavedToStorage?.Invoke(this, EventArgs.Empty);
	}

	public async Task RestoreFromStorageAsync(ISecureStorageService secureStorageService, IUserService userService)
	{
		var userKey = userService.IsAuthenticated ? (userService.User?.Id ?? 0).ToString() : "default";
		// Same key as SaveToStorageAsync, so the flag comes back only for the same user or the
		// signed-out default.
		var storageKey = $"{_oddMovementStorageKey}_{userKey}";
		AcceptOddMovements = await secureStorageService.GetValueAsync<bool>(storageKey);

		RestoredFromStorage?.Invoke(this, EventArgs.Empty);
	}

}

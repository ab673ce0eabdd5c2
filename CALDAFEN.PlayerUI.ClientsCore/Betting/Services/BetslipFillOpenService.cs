using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

/// <summary>
///     BetslipFillOpenService
/// </summary>
/// <seealso cref="CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts.IBetslipFillOpenService" />
public class BetslipFillOpenService : IBetslipFillOpenService
{
	private OpenBet? _selectedOpenBet;
	private List<FillOpenBet> _openBets = [];
	private readonly IOddMovementService _oddMovementService;

	/// <summary>
	///     Initializes a new instance of the <see cref="BetslipFillOpenService" /> class.
	/// </summary>
	/// <param name="oddMovementService">The odd movement service.</param>
	public BetslipFillOpenService(
		IOddMovementService oddMovementService)
	{
		_oddMovementService = oddMovementService;

		// Empty handlers mean the events are never null before anyone subscribes.
		Cleared = delegate { };
		FillOpenBetsChanged = delegate { };
		BetsChanged = delegate { };
	}

	/// <summary>
	///     Occurs when [cleared].
	/// </summary>
	public event EventHandler? Cleared;

	/// <summary>
	///     Gets or sets the open sport bets.
	/// </summary>
	public List<FillOpenBet> FillOpenBets
	{
		get => FillOpenBetsGet();
		set => FillOpenBetsSet(value);
	}

	/// <summary>
	///     Gets the open sport bets.
	/// </summary>
	public List<Bet> Bets
	{
		get => BetGet();
		set => BetSet(value);
	}

	/// <summary>
	///     Gets the open sport bet.
	/// </summary>
	public OpenBet? SelectedOpenBet
	{
		get => OpenBetGet();

		set => OpenBetSet(value);
	}

	/// <summary>
	///     Occurs when [sport bets changed].
	/// </summary>
	public event EventHandler? FillOpenBetsChanged;

	/// <summary>
	///     Occurs when [bets changed].
	/// </summary>
	public event EventHandler? BetsChanged;

	/// <summary>
	///     Clears the bets.
	/// </summary>
	/// <returns>System.Boolean.</returns>
	public bool ClearBets()
	{
		_openBets?.Clear();
		TriggerNotifyEvents();
		return true;
	}

	/// <summary>
	///     Notifies the bets changed.
	/// </summary>
	public void NotifyBetsChanged()
	{
		TriggerNotifyEvents();
	}

	/// <summary>
	///     Removes the bet.
	/// </summary>
	/// <param name="bet">The bet.</param>
	/// <returns>System.Boolean.</returns>
	public bool RemoveBet(Bet bet)
	{
		if (bet is FillOpenBet fillOpenBet)
		{
			// Routed through RemoveBets so one removal also pulls the odd, drops the selected open
			// bet and raises Cleared.
			RemoveBets(new List<Bet> { fillOpenBet });
			return true;
		}

		// Other bet types are left alone and no events fire.
		return false;
	}

	/// <summary>
	///     Removes the bets.
	/// </summary>
	/// <param name="bets">The bets.</param>
	public void RemoveBets(IEnumerable<Bet> bets)
	{
		// Every bet must be a FillOpenBet. Cast is lazy, so bets before a mismatched one are
		// already removed and their odds pulled when it throws.
		foreach (var bet in bets.Cast<FillOpenBet>())
		{
			_openBets.Remove(bet);
			_oddMovementService.PullOdd(bet.Odd, true);
		}

		TriggerNotifyEvents();
		// Goes through the property setter, which relinks every remaining bet to null and raises
		// the change events a second time, before Cleared.
		SelectedOpenBet = null;
		Cleared?.Invoke(this, EventArgs.Empty);
	}

	private List<FillOpenBet> FillOpenBetsGet()
	{
		UpdateBetsWithOpenBet();
		return _openBets;
	}

	private void FillOpenBetsSet(List<FillOpenBet>? value)
	{
		_openBets = value;
		UpdateBetsWithOpenBet();
		TriggerNotifyEvents();
	}

	private List<Bet> BetGet()
	{
		// Returns a new list, so changes to it do not reach the stored bets.
		return _openBets.Cast<Bet>().ToList();
	}

	private void BetSet(List<Bet>? value)
	{
		if (value.All(b => b is FillOpenBet))
		{
			FillOpenBets = [.. value.Cast<FillOpenBet>()];
			return;
		}
	}

	private OpenBet? OpenBetGet()
	{
		return _selectedOpenBet;
	}

	private void OpenBetSet(OpenBet? value)
	{
		_selectedOpenBet = value;
		UpdateBetsWithOpenBet();
		TriggerNotifyEvents();
	}

	private void TriggerNotifyEvents()
	{
		FillOpenBetsChanged?.Invoke(this, EventArgs.Empty);
		BetsChanged?.Invoke(this, EventArgs.Empty);
	}

	private void UpdateBetsWithOpenBet()
	{
		// Runs on every read and write of the list and on selection change, so bets added straight
		// into the list get linked to the current open bet the next time it is read. The null
		// check tolerates a null list assigned through FillOpenBets.
		_openBets?.ForEach(bet => { bet.BetToFill = _selectedOpenBet; });
	}
}

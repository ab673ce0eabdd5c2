/*
 * Keeps the bet types the player may use, the wager range and two display flags, and answers
 * lookups over them. The indexers filter the current list by sport id, wager type or both, and
 * return an empty array before any list is set. SetWagerTypes replaces the list, rebuilds a table
 * of parlay open spots per leg count, then raises WagerTypesChanged. GetWagerTypeIdForBet finds a
 * bet's type id through the same indexers.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.PlayerUI.ClientsCore.Account.Services;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services;

public class WagerTypesStore:IWagerTypesStore
{
    /// <summary>
    /// Maps each leg count from 0 up to the largest parlay NumTeams to its open spots; counts
    /// outside that range have no key.
    /// </summary>
    public Dictionary<int, int> _openSpotsCount = [];

    /// <summary>
    /// The empty delegate lets the event be raised with no subscribers and no null check.
    /// </summary>
    public event EventHandler WagerTypesChanged = delegate { };

    public BetType[] this[string sportId] => WagerTypes?.Where(wt => wt.SportId == sportId).ToArray() ?? [];
    public BetType[] this[CWagerType wagerType] => WagerTypes?.Where(wt => wt.WagerTypes == wagerType).ToArray() ?? [];

    public BetType[] this[string sportId, CWagerType wagerType] => WagerTypes?.Where(wt => wt.SportId == sportId && wt.WagerTypes == wagerType).ToArray() ?? [];

    public BetType[] WagerTypes { get; private set; }

    public decimal MinWager { get; private set; }
    public decimal MaxWager { get; private set; }

    public void SetWagerTypes(BetType[] wagerTypes)
    {
        // A null list is stored as empty, so HasValue becomes true after any call.
        WagerTypes = wagerTypes ?? [];
        // The open-spot counts are rebuilt before the event is raised, so handlers that read them
        // see the counts of the new list.
        BuildOpenSpotsCount();
        WagerTypesChanged(this, EventArgs.Empty);
    }

    public int GetOpenSpotsForLegCount(int legCount)
    {
        // Leg counts missing from the table, such as those above the largest parlay, give 0.
        if (!_openSpotsCount.TryGetValue(legCount, out var openSpots))
            return 0;
        return openSpots;
    }

    private void BuildOpenSpotsCount()
    {
        _openSpotsCount.Clear();
        _openSpotsCount.Add(0, 0); // We don't have 0 leg bets
        // Example: parlay types with NumTeams 2 (MaxOpenSpots 1) and 4 (MaxOpenSpots 2) give the
        // table {0:0, 1:0, 2:1, 3:0, 4:2}.
        var maxLegCount = GetMaxParlayLegsValue();
        for (var i = 1; i <= maxLegCount; i++)
        {
            _openSpotsCount.Add(i, GetOpenSpotsForLegCountValue(i));
        }
    }

    public int GetMaxParlayLegsValue()
    {
        var maxType = this[CWagerType.Parlay].MaxBy(type => type.NumTeams);
        // MaxBy yields null on an empty sequence here, so with no parlay types this returns 0 and
        // the table holds only key 0.
        return maxType?.NumTeams ?? 0;
    }

    private int GetOpenSpotsForLegCountValue(int legCount)
    {
        // Single-leg counts never get open spots, nor do counts with no parlay type of their own.
        if (legCount <= 1)
            return 0;

        // DefaultIfEmpty supplies 0 when no type has this leg count; when several do, the largest
        // MaxOpenSpots wins.
        return this[CWagerType.Parlay]
            .Where(type => type.NumTeams == legCount).Select(parlayType => parlayType.MaxOpenSpots)
            .DefaultIfEmpty()
            .Max();
    }

    /// <summary>
    /// WagerTypes stays null only until SetWagerTypes is first called.
    /// </summary>
    public bool HasValue() => WagerTypes != null;

    public void SetWagerRangeValue(decimal min, decimal max)
    {
        (MinWager, MaxWager) = (min, max);
    }

    /// <summary>
    /// Both display flags start true until their setters are called.
    /// </summary>
    public bool UseDecimals { get; private set; } = true;

    public bool RoundType { get; private set; } = true;

    /// <summary>
    /// Arms are tested in order, so a bet without Odd gives 0 before its kind is checked. If bets
    /// match on their own Type, not WagerType; round robins and parlays must also match NumTeams to
    /// their combinations or legs. No match gives -1, while teasers and other bets give 0.
    /// </summary>
    public int GetWagerTypeIdForBet(Bet bet)
    {
        ArgumentNullException.ThrowIfNull(bet, nameof(bet));

        return bet switch
        {
            not null when bet.Odd == null => 0,
            IfBet ifBet => this[bet.Odd.DSpId, (CWagerType)ifBet.Type]
                .FirstOrDefault()?.WagerTypeId ?? -1,
            StraightBet => this[bet.Odd.DSpId, bet.WagerType].FirstOrDefault()?.WagerTypeId ?? -1,
            RoundRobinBet roundRobinBet => this[bet.Odd.DSpId, bet.WagerType]
                .Where(wt => wt.NumTeams == roundRobinBet.RoundRobinCombinations).FirstOrDefault()?.WagerTypeId ?? -1,
            ParlayBet parlayBet => this[bet.Odd.DSpId, bet.WagerType]
                .Where(wt => wt.NumTeams == parlayBet.ParlayLegs).FirstOrDefault()?.WagerTypeId ?? -1,
            TeaserBet => 0,
            _ => 0,
        };
    }

    public PlayerLiveProfile? PlayerLiveProfile { get; private set; }

    public void SetUseDecimals(bool useDecimals)
    {
        UseDecimals = useDecimals;
    }

    public void SetRoundType(bool roundType)
    {
        RoundType = roundType;
    }

    public void SetPlayerLiveProfile(PlayerLiveProfile? playerLiveProfile)
    {
        PlayerLiveProfile = playerLiveProfile;
    }
}

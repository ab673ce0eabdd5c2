/*
 * Fetches a player's open bets and open lotto bets from the SDK history service and maps them to
 * client models. GetOpenBetsWithOpenPlayAsync also sets each bet's LineType from the betting
 * service's bet map and caches the result under one fixed key.
 */
using AutoMapper;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using SdkCore = CALDAFEN.PlayerUI.SDK.Core.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services;
public class PlayerHistoryService(
    SdkCore.IPlayerHistoryService playerHistory,
    IMapper mapper,
    IBettingService bettingService,
    ICache<string, List<OpenBet>> openPlayBetsCache) : IPlayerHistoryService
{
    private readonly SdkCore.IPlayerHistoryService _playerHistory = playerHistory;
    private readonly IMapper _mapper = mapper;
    private readonly IBettingService _bettingService = bettingService;
    private readonly ICache<string, List<OpenBet>> _openPlayBetsCache = openPlayBetsCache;

    private const string OPEN_PLAY_CACHE_KEY = "open_play_cache";


    public async Task<List<OpenBet>> GetOpenBetsWithOpenPlayAsync(
        int playerId, CancellationToken cancellationToken = default)
    {
        // The key does not include playerId, so a cached list is returned for any player while the
        // entry lasts; a cached null counts as a miss.
        var hasCache = _openPlayBetsCache.TryGetValue(OPEN_PLAY_CACHE_KEY, out var data);

        if (hasCache && data != null)
            return data;

        var openPlays = await GetPlayerOpenBets(playerId, cancellationToken);

        var betMap = await _bettingService.GetBetMapsAsync(cancellationToken);

        // The list is changed in place before it is cached, so cached items already carry
        // LineType, taken from the map entry for each bet's IdBetTypeMaster.
        openPlays.ForEach(x => x.LineType = betMap[x.IdBetTypeMaster].GameTypeKey);

        _openPlayBetsCache.Add(OPEN_PLAY_CACHE_KEY, openPlays);

        return openPlays;
    }



    /// <summary>
    /// Plain fetch and map, with no cache and no LineType set.
    /// </summary>
    public async Task<List<OpenBet>> GetPlayerOpenBets(
      int playerId, CancellationToken cancellationToken = default)
    {
        var sdkOpenBets = await _playerHistory.GetPlayerOpenBets(playerId, cancellationToken);

        return _mapper.Map<List<OpenBet>>(sdkOpenBets);
    }

    /// <summary>
    /// Paging values are passed to the SDK unchanged; by default the first page, page 0, with 50
    /// items.
    /// </summary>
    public async Task<PlayerOpenBetsLotto> GetPlayerOpenLottos(
      int playerId, int page = 0, int itemsPerPage = 50, CancellationToken cancellationToken = default)
    {
        var sdkOpenBets = await _playerHistory.GetPlayerOpenLottos(
            playerId, page, itemsPerPage, cancellationToken);

        return _mapper.Map<PlayerOpenBetsLotto>(sdkOpenBets);
    }
}

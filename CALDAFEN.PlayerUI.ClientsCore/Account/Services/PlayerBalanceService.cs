/*
 * Wraps the SDK balance service with one cached balance: GetBalanceAsync returns the cached value
 * unless bypassCache is set, and otherwise fetches, maps and stores it, while SetBalance replaces
 * the cache and notifies subscribers.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using System;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using SdkCore = CALDAFEN.PlayerUI.SDK.Core.Contracts;
using SdkDtos = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services;

public class PlayerBalanceService(
    SdkCore.IPlayerBalanceService<SdkDtos.PlayerBalance> balanceService,
    IMapper mapper,
    ILogger<PlayerBalanceService> logger) : IPlayerBalanceService
{
    private readonly SdkCore.IPlayerBalanceService<SdkDtos.PlayerBalance> _balanceService = balanceService;
    private readonly IMapper _mapper = mapper;
    private readonly ILogger<PlayerBalanceService> _logger = logger;

    /// <summary>
    /// Holds a single balance whatever playerId is passed to GetBalanceAsync; only SetBalance
    /// raises PlayerBalanceUpdated, a fetch does not.
    /// </summary>
    private PlayerBalance? _playerBalance;

    public event EventHandler<PlayerBalance?>? PlayerBalanceUpdated = delegate { };

    public void SetBalance(PlayerBalance balance)
    {
        _playerBalance = balance;
        PlayerBalanceUpdated?.Invoke(this, _playerBalance);
    }

    public async Task<PlayerBalance?> GetBalanceAsync(
        int playerId, bool bypassCache = false, CancellationToken cancellationToken = default)
    {
        if (_playerBalance != null && !bypassCache)
            return _playerBalance;

        try
        {
            var balance = await _balanceService.GetBalanceAsync(playerId, cancellationToken);
            // A null SDK result clears the cache, so the next call fetches again even without
            // bypassCache.
            _playerBalance = balance == null ? null : _mapper.Map<PlayerBalance>(balance);

            return _playerBalance;
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            // Any other failure is logged and returns null; the cache keeps its previous value
            // because the assignment never ran.
            _logger.LogError(
                "Error while retrieving the balance for player: {playerId}. " +
                "Error message: {errorMessage}.",
                playerId, e.Message);

            return null;
        }
    }
}

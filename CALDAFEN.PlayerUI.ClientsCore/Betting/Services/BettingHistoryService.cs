/*
 * Loads one page of a player's betting history through the injected history service and maps the
 * response to a PlayerHistoryBet with AutoMapper. It then flattens that into a PlayerHistory by
 * copying the totals and adding one row per wager, followed by one row per transaction. The result
 * is stored on the PlayerHistory property and also returned.
 */
using AutoMapper;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class BettingHistoryService : IBettingHistoryService
{
    private readonly IPlayerHistoryService _playerHistoryService;
    private readonly IMapper _mapper;
    
    public BettingHistoryService(IPlayerHistoryService playerHistoryService, 
        IMapper mapper)
    {
        _playerHistoryService = playerHistoryService;
        _mapper = mapper;
    }
    
    /// <summary>
    /// Only LoadPlayerHistoryAsync sets this here, so it holds the result of the latest completed
    /// load.
    /// </summary>
    public PlayerHistory PlayerHistory { get; set; }
    
    /// <summary>
    /// The date strings, page and page size go to GetAsync unchanged; the defaults ask for page 0
    /// with 50 items.
    /// </summary>
    public async Task<PlayerHistory> LoadPlayerHistoryAsync(int userId, 
        string fromDate = "", 
        string toDate = "",
        int page = 0,
        int itemsPerPage = 50)
    {
        var historyBet = new PlayerHistoryBet();
        var playerHistory = new PlayerHistory();
        
        // Get player history from service
        var historyDto = await _playerHistoryService.GetAsync(userId, fromDate, toDate, page, itemsPerPage);
        // A null response leaves historyBet as a fresh PlayerHistoryBet, so the totals and id below
        // come from its defaults and the loops run over its Wagers and Transactions collections.
        if (historyDto != null)
        {
            historyBet = _mapper.Map<PlayerHistoryBet>(historyDto);
        }
        
        //PlayerHistory
        playerHistory.TotalRecords = historyBet.TotalRecords;
        playerHistory.TotalRisk = historyBet.TotalRisk;
        playerHistory.TotalWin = historyBet.TotalWin;
        playerHistory.TotalAmount = historyBet.TotalAmount;
        playerHistory.Id = historyBet.Id;
        
        //Wagers
        foreach(var wager in historyBet.Wagers)
        {
            // Type and description are joined with an HTML line break. Amounts use two decimals in
            // the current culture, so risk 10 and win 9.5 give "10.00/9.50".
            var playerHistoryRow = new PlayerHistoryRows 
            { 
                Ticket = wager.Id.ToString(),
                Description = wager.Type + "<br>" + wager.Description,
                Picks = wager.Picks,
                RiskWin = wager.Risk.ToString("F2") + "/" + wager.Win.ToString("F2"),
                WL = wager.Amount.ToString("F2"),
                Result = wager.Result,
                PlacedTime = wager.PlacedDate.ToString(),
                SettledTime = wager.SettledDate.ToString()
            };
            playerHistory.PlayerHistoryRows.Add(playerHistoryRow);
        }
        
        //Transactions
        foreach(var transaction in historyBet.Transactions)
        {
            // Transaction rows set only Description, WL and SettledTime, and they come after every
            // wager row.
            var playerHistoryRow = new PlayerHistoryRows 
            { 
                Description = transaction.Description,
                WL = transaction.Amount.ToString("F2"),
                SettledTime = transaction.Date.ToString()
            };
            playerHistory.PlayerHistoryRows.Add(playerHistoryRow);
        }
        
        PlayerHistory = playerHistory;
        return PlayerHistory;
    }
}

/*
 * Contract holding the loaded PlayerHistory and loading it by user, optional date strings and page
 * (page 0 with 50 items by default). The result may be null.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts {
    public interface IBettingHistoryService {
        PlayerHistory PlayerHistory { get; set; }
        Task<PlayerHistory?> LoadPlayerHistoryAsync(int userId, string fromDate = "", string toDate = "", int page = 0, int itemsPerPage = 50);
    }
}

/*
 * Contract for a store of buy-points settings: straight limits, game types, a line type id and a
 * per-period flag. Each is written through its own setter and read back through a property, and
 * all of them feed the buy-point lookup.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
public interface IBuyPointStore {
    PlayerProfileStraightLimit[] PlayerProfileStraightLimit { get; }
    PlayerProfileGameType[] PlayerProfileGameType { get; }
    bool BuyPointsInPeriods { get; }
    int LineTypeId { get; }

    void SetPlayerProfileStraightLimit(PlayerProfileStraightLimit[] playerProfileStraightLimit);
    void SetPlayerProfileGameType(PlayerProfileGameType[] playerProfileGameType);
    void SetLineTypeId(int lineTypeId);
    void SetBuyPointsInPeriods(bool buyPointsInPeriods);

    /// <summary>
    /// Returns buy-point options for one line, given the sport profile limits, play, line value,
    /// price, whether it is a total, and the wager type.
    /// </summary>
    public IEnumerable<BuyPoints> GetBuyPointsData(PlayerProfileStraightLimit buyPointsSportProfileInfo, int play,
        float line, int price, bool isTotal, SDK.DTO.Types.CWagerType wagerType);


    }

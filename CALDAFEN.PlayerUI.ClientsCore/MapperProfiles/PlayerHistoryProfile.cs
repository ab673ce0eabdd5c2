/*
 * Registers AutoMapper maps that turn the SDK's history bet, pick, wager and transaction DTOs,
 * plus open lotto bets, into the client's betting models of the same names.
 */
using AutoMapper;
using own = CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using xp = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class PlayerHistoryProfile : Profile
{
    public PlayerHistoryProfile()
    {
        // History models map one way only, from service to app.
        CreateMap<xp.PlayerHistoryBet, own.PlayerHistoryBet>();
        CreateMap<xp.PlayerHistoryPick, own.PlayerHistoryPick>();
        CreateMap<xp.PlayerHistoryWager, own.PlayerHistoryWager>();
        CreateMap<xp.PlayerHistoryTransaction, own.PlayerHistoryTransaction>();
        CreateMap<xp.PlayerOpenBetsLotto, own.PlayerOpenBetsLotto>();
    }
}

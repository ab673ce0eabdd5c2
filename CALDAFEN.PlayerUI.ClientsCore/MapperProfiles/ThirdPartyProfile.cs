/*
 * Registers a one-way AutoMapper map from the SDK player balance DTO to the client account balance
 * model.
 */
using AutoMapper;
using own = CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using xp = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class ThirdPartyProfile : Profile
{
    public ThirdPartyProfile()
    {
        CreateMap<xp.PlayerBalance, own.PlayerBalance>();
    }
}

/*
 * Registers a two-way AutoMapper map between the SDK settlement DTO and the client settlement
 * model.
 */
using AutoMapper;
using own = CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using xm = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class SettlementProfile : Profile
{
    public SettlementProfile()
    {
        CreateMap<xm.Settlement, own.Settlement>().ReverseMap();
    }
}

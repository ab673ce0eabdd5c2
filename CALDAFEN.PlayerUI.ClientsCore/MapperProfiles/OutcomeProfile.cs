/*
 * Registers a two-way AutoMapper map between the SDK outcome DTO and the client outcome model.
 */
using AutoMapper;
using own = CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using xm = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class OutcomeProfile : Profile
{
    public OutcomeProfile()
    {
        CreateMap<xm.Outcome, own.Outcome>().ReverseMap();
    }
}

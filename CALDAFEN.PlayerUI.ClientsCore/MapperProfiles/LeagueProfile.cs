using AutoMapper;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles
{
    /// <summary>
    /// Perfil de mapeo de ligas.
    /// </summary>
    public class LeagueProfile : Profile
    {
        /// <summary>
        /// Crea una instancia del perfil de mapeo
        /// </summary>

        public LeagueProfile()
        {
            // Mapeo de League del DTO al modelo de cliente
            CreateMap<League, Events.Models.League>()
                .ReverseMap();
            // The Id mapping restates what AutoMapper's name matching already does.
            CreateMap<League, PRIVETIX.Engine.Messages.Components.League>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(l => l.Id));
            CreateMap<PRIVETIX.Engine.Messages.Components.League, League>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(l => l.Id));
            
            // Mapeo de LeagueResponse del DTO al modelo de cliente
            CreateMap<SDK.DTO.Models.LeagueResponse, Events.Models.LeagueResponse>();
        }
    }
}

/*
 * Registers AutoMapper maps between the SDK DTO models and two other model families: the client
 * Events models and the engine message components. Most pairs use ReverseMap, so each conversion
 * works in both directions. Event to the client model is the only map with a renamed member: Live
 * feeds LiveData. The nested Live, Statistic and other child maps below let AutoMapper convert the
 * object graphs under an Event.
 */
using AutoMapper;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class EventProfile:Profile
{
    /// <summary>
    /// Inicializa un nuevo perfil de mapeo
    /// </summary>
    public EventProfile()
    {
        // Mapeo de Event del DTO al modelo de cliente
        CreateMap<SDK.DTO.Models.Event, Events.Models.Event>()
            .ForMember(dest => dest.LiveData, opt => opt.MapFrom(e => e.Live))
            .ReverseMap();

        // No ForMember here, so properties are matched by name only, unlike the client Event map
        // above.
        CreateMap<SDK.DTO.Models.Event, PRIVETIX.Engine.Messages.Components.Event>().ReverseMap();

        CreateMap<SDK.DTO.Models.Fixture, Events.Models.Fixture>().ReverseMap();
        // Provider is mapped only to the engine component, not to a client Events model.
        CreateMap<SDK.DTO.Models.Fixture, PRIVETIX.Engine.Messages.Components.Fixture>().ReverseMap();
        CreateMap<SDK.DTO.Models.Provider, PRIVETIX.Engine.Messages.Components.Provider>().ReverseMap();
        
        CreateMap<SDK.DTO.Models.League, Events.Models.League>().ReverseMap();
        // Two one-way maps cover both directions for League instead of a ReverseMap.
        CreateMap<SDK.DTO.Models.League, PRIVETIX.Engine.Messages.Components.League>();
        CreateMap<PRIVETIX.Engine.Messages.Components.League, SDK.DTO.Models.League>();

        CreateMap<SDK.DTO.Models.Contestant, Events.Models.Contestant>().ReverseMap();
        CreateMap<SDK.DTO.Models.Contestant, PRIVETIX.Engine.Messages.Components.Contestant>().ReverseMap();
        
        CreateMap<SDK.DTO.Models.Market, Events.Models.Market>().ReverseMap();
        CreateMap<SDK.DTO.Models.Market, PRIVETIX.Engine.Messages.Components.Market>().ReverseMap();

        CreateMap<SDK.DTO.Models.Odd, Events.Models.Odd>().ReverseMap();
        CreateMap<SDK.DTO.Models.Odd, PRIVETIX.Engine.Messages.Components.Odd>().ReverseMap();

        CreateMap<SDK.DTO.Models.Period, Events.Models.Period>().ReverseMap();
        CreateMap<SDK.DTO.Models.Period, PRIVETIX.Engine.Messages.Components.Period>().ReverseMap();

        CreateMap<SDK.DTO.Models.Sport, Events.Models.Sport>().ReverseMap();
        CreateMap<SDK.DTO.Models.Sport, PRIVETIX.Engine.Messages.Components.Sport>().ReverseMap();

        // The Event map's Live-to-LiveData rule relies on this map to convert the Live object
        // itself; without it AutoMapper has no map for that member.
        CreateMap<SDK.DTO.Models.Live, Events.Models.LiveData>().ReverseMap();
        CreateMap<SDK.DTO.Models.Live, PRIVETIX.Engine.Messages.Components.Live>().ReverseMap();

        // On the client side Statistic becomes LiveStatistic, a different name from the engine's
        // Statistic.
        CreateMap<SDK.DTO.Models.Statistic, Events.Models.LiveStatistic>().ReverseMap();
        CreateMap<SDK.DTO.Models.Statistic, PRIVETIX.Engine.Messages.Components.Statistic>().ReverseMap();

    }
}

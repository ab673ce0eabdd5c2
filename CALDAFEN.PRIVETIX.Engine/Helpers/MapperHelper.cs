/*
 * AutoMapper profile mapping FlattenedMarket to Market, filling Type from MarketType and other
 * members by convention.
 */
namespace CALDAFEN.PRIVETIX.Engine.Helpers;

using AutoMapper;
using CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class MapperHelper : Profile
{
    public MapperHelper()
    {
        CreateMap<FlattenedMarket, Market>()
            .ForMember(d => d.Type, opt => opt.MapFrom(s => s.MarketType))
            ;
    }
}

// Stand-in for the backend's pricing (see README): the event routes answer the events priced for the
// player their playerId names, by that player's line profile through the engine, the same path SDK.Core
// takes for the raw prices of the pushes. Anonymous callers and unknown players get the raw prices.
using AutoMapper;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PRIVETIX.Engine.Service;
using EngineModel = CALDAFEN.PRIVETIX.Engine.Messages.Components;

namespace BackendStandIn;

public class Pricing(Store store, IDTLFactory engine)
{
    private static readonly IMapper Mapper = new MapperConfiguration(c => c.AddProfile<EngineEventMapping>()).CreateMapper();
    /// <summary>The engine's rule caches are process-wide and not safe for concurrent use.</summary>
    private static readonly object EngineLock = new();

    /// <summary>
    /// The pricer of the player: it gives a priced copy of an event (used under the store's lock),
    /// or null when the engine refuses the event, which then is not offered, as SDK.Core drops it.
    /// </summary>
    public async Task<Func<Event, Event?>> ForAsync(int? playerId)
    {
        UserProfile? profile;
        lock (store.Lock)
        {
            profile = store.Player(playerId ?? 0)?.Metadata.LineProfile;
        }
        EventsTransformation? transformer = profile is null ? null : await engine.GetEventsTransformer(profile);
        return raw =>
        {
            if (transformer is null)
            {
                return raw;
            }
            PRIVETIXResults result;
            lock (EngineLock)
            {
                result = transformer.ApplyTransformations(Mapper.Map<EngineModel.Event>(raw));
            }
            return result.Response.StatusCode == StatusCode.OK ? Mapper.Map<Event>(result.Event) : null;
        };
    }
}

/// <summary>SDK event to engine event and back, member by member.</summary>
public sealed class EngineEventMapping : AutoMapper.Profile
{
    public EngineEventMapping()
    {
        CreateMap<Event, EngineModel.Event>().ReverseMap();
        CreateMap<Fixture, EngineModel.Fixture>().ReverseMap();
        CreateMap<Contestant, EngineModel.Contestant>().ReverseMap();
        CreateMap<Provider, EngineModel.Provider>().ReverseMap();
        CreateMap<Period, EngineModel.Period>().ReverseMap();
        CreateMap<Market, EngineModel.Market>().ReverseMap();
        CreateMap<Odd, EngineModel.Odd>().ReverseMap();
        CreateMap<League, EngineModel.League>().ReverseMap();
        CreateMap<Sport, EngineModel.Sport>().ReverseMap();
        CreateMap<Live, EngineModel.Live>().ReverseMap();
        CreateMap<Statistic, EngineModel.Statistic>().ReverseMap();
    }
}

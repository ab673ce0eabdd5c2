/*
 * Registers AutoMapper maps between the SDK DTOs, the engine's message models and the client's own
 * account models. Incoming player data, messages and profile settings go from DTOs to own models,
 * while outgoing requests go the other way.
 */
using AutoMapper;
using privetix = CALDAFEN.PRIVETIX.Engine.Messages.Models;
using own = CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using xp = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class MetadataProfile : Profile
{
    public MetadataProfile()
    {
        CreateMap<xp.PlayerMetadata, own.PlayerMetadata>();

        // ReverseMap lets line profiles and actions map in both directions.
        CreateMap<privetix.Profile, own.LineProfile>().ReverseMap();
        CreateMap<privetix.Action, own.LineAction>().ReverseMap();
        // Bet types and game type limits also round-trip, unlike the player data and requests
        // below.
        CreateMap<xp.BetType, own.BetType>().ReverseMap();
        CreateMap<xp.GameTypeLimits, own.GameTypeLimits>().ReverseMap();
        // Password, preference and create-player requests have no reverse map, so they only go
        // from own models out to the SDK.
        CreateMap<own.UpdatePasswordRequest, xp.UpdatePasswordRequest>();
        CreateMap<own.PreferencesUpdateRequest, xp.UpdateSettingsRequest>();
        CreateMap<own.CreatePlayerRequest, xp.CreatePlayerRequest>();
        CreateMap<xp.DefaultProfileOptionsDto, own.DefaultProfileOptions>();
        CreateMap<xp.PlayerMessage, own.PlayerMessage>();
        CreateMap<xp.PlayerProfileGameType, own.PlayerProfileGameType>();
        CreateMap<xp.PlayerProfileStraightLimit, own.PlayerProfileStraightLimit>();
        CreateMap<xp.SportBasics, own.SportBasics>();
        CreateMap<xp.PlayerProfileParlayBasicSport, own.PlayerProfileParlayBasicSport>();
    }
}

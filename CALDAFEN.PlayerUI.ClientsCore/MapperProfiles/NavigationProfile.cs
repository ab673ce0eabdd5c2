/*
 * Registers one-way AutoMapper maps from the SDK navigation response and its items to the client
 * navigation models.
 */
using AutoMapper;
using own = CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using xp = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class NavigationProfile : Profile
{
    public NavigationProfile()
    {
        CreateMap<xp.NavigationResponse, own.NavigationDefinitions>();
        CreateMap<xp.NavigationItem, own.NavigationItem>();
    }
}

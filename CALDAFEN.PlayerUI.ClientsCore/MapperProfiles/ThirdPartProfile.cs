using AutoMapper;
using own = CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using xp = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

public class ThirdPartProfile : Profile
{
    public ThirdPartProfile()
    {
        // Balances map one way, from service to app.
        CreateMap<xp.PlayerBalance, own.PlayerBalance>();
    }
}

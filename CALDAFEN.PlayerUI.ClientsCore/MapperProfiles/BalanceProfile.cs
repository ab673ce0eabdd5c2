using AutoMapper;

namespace CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;

/// <summary>
/// The balance map is one-way, from the SDK model to the account model.
/// </summary>
public class BalanceProfile:Profile
{
    /// <summary>
    /// Inicializa un nuevo perfil de mapeo para Balance.
    /// </summary>
    public BalanceProfile()
    {
        // Mapeo de PlayerBalance del DTO al modelo de cliente
        CreateMap<SDK.DTO.Models.PlayerBalance, Account.Models.PlayerBalance>();
    }
}

/*
 * Two languages; English has value 0, so it equals default(Language).
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Enums;

public enum Language
{
    English,
    Spanish
}

/*
 * Pairs a provider key with an optional live flag and is compared by reference.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;
public class Provider {
    public ushort ProviderKey { get; set; }
    public bool? WillBeOfferedLive { get; set; }
}

/*
 * Supplies a key as a string or as a byte array, each through a sync or an async call.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

public interface ISecureKeyProvider
{
    string GetKeyValue();
    Task<string> GetKeyValueAsync();
    byte[] GetKey();
    Task<byte[]> GetKeyAsync();
}

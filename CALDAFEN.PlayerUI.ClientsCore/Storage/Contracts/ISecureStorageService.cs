/*
 * Async keyed storage of typed values with set, get, get-or-create through a factory, remove and
 * pop.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

public interface ISecureStorageService
{
    Task SetValueAsync<T>(string key, T value);
    Task<T?> GetValueAsync<T>(string key);
    Task<T?> GetOrCreateAsync<T>(string key, Func<Task<T>> valueFactory);
    Task RemoveValueAsync(string key);
    Task<T?> PopValueAsync<T>(string key);
}

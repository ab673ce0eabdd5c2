/*
 * A keyed cache with adds that can carry an expiry time, lookup through GetValue, TryGetValue or
 * the indexer, removal, a key check and clearing.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;

public interface ICache<TKey, TValue>
{
    public bool Add(TKey key, TValue value);
    public bool Add(TKey key, TValue value, DateTime expires);
    public TValue? GetValue(TKey key);
    public bool TryGetValue(TKey key, out TValue value);
    public bool RemoveValue(TKey key);
    public bool ContainsKey(TKey key);
    public TValue? this[TKey key] { get; set; }
    public void Clear();
}

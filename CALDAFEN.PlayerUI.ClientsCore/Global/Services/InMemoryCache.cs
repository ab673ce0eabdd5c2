/*
 * Stores values in a thread-safe dictionary, each with an expiry time that defaults to
 * DateTime.MaxValue. Reads through the indexer, GetValue or TryGetValue compare that expiry with
 * local time and give default once it is reached. Expired entries stay stored until they are
 * removed, overwritten or cleared. Writes replace any existing entry for the key.
 */
using System;
using System.Collections.Concurrent;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;

public class InMemoryCache<TKey, TValue> : ICache<TKey, TValue>
    where TKey : notnull
{
    private readonly ConcurrentDictionary<TKey, CacheValue<TValue>> _cache = [];

    public TValue this[TKey key]
    {
        // Missing and expired keys both yield default, so callers cannot tell either one from a
        // stored default.
        get { return GetValue(key); }
        set { Add(key, value); }
    }

    public bool ContainsKey(TKey key)
    {
        // This checks presence only, so an expired entry still counts as contained.
        return _cache.ContainsKey(key);
    }

    public TValue GetValue(TKey key)
    {
        if (!_cache.TryGetValue(key, out var cachedItem))
            return default;

        // Expiry is inclusive: an item whose Expires equals the current time is already expired.
        var hasExpired = DateTime.Now >= cachedItem.Expires;
        if (hasExpired)
            return default;

        return cachedItem;
    }

    public bool RemoveValue(TKey key)
    {
        return _cache.TryRemove(key, out _);
    }

    public bool Add(TKey key, TValue value)
    {
        // Null is refused with false, and any existing entry for the key is left unchanged.
        if (value == null) return false;

        var cacheValue = new CacheValue<TValue> { Value = value };
        // On a new key the value is implicitly wrapped in a CacheValue, so both paths store an
        // entry that never expires.
        _cache.AddOrUpdate(key, value, (_, _) => cacheValue);

        return true;
    }

    public bool Add(TKey key, TValue value, DateTime expires)
    {
        var cacheValue = new CacheValue<TValue> { Value = value, Expires = expires };
        // The given expiry replaces any expiry the key had before.
        _cache.AddOrUpdate(key, cacheValue, (_, _) => cacheValue);

        return true;
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        var cachedItem = GetValue(key);
        value = cachedItem;

        // Returns false for missing or expired keys, and for stored null values.
        return cachedItem != null && _cache.TryGetValue(key, out var stored) && DateTime.Now < stored.Expires;
    }

    public void Clear()
    {
        _cache.Clear();
    }
}

internal record CacheValue<TValue>
{
    public required TValue Value { get; set; }
    public DateTime Expires { get; set; } = DateTime.MaxValue;

    public static implicit operator TValue(CacheValue<TValue> cacheValue)
    {
        return cacheValue.Value;
    }

    public static implicit operator CacheValue<TValue>(TValue value)
    {
        return new CacheValue<TValue> { Value = value };
    }
}

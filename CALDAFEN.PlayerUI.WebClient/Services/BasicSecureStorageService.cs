/*
 * Stores typed values in browser local storage as JSON strings written with one shared set of
 * serializer options. Reads return default when a key is missing or its text won't deserialize.
 * The exception is GetOrCreateAsync, which then builds, saves and returns a new value. Write and
 * remove failures are logged and rethrown, and PopValueAsync reads a key and then removes it.
 */
using System.Security.Cryptography;
using System.Text.Json;
using Blazored.LocalStorage;
using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

namespace CALDAFEN.PlayerUI.WebClient.Services;

public class BasicSecureStorageService : ISecureStorageService
{
    private readonly ILocalStorageService _storageService;
    private readonly ILogger<BasicSecureStorageService> _logger;

    public BasicSecureStorageService(ILocalStorageService storageService, ILogger<BasicSecureStorageService> logger)
    {
        _storageService = storageService;
        _logger = logger;
    }

    /// <summary>
    /// Gets the value if present in the storage. If not, the value is calculated based on the value factory and is then stored and returned.
    /// </summary>
    public async Task<T> GetOrCreateAsync<T>(string key, Func<Task<T>> valueFactory)
    {
        var storedValue = await _storageService.GetItemAsync<string>(key);

        if (!string.IsNullOrEmpty(storedValue))
        {
            try
            {
                // For a reference type, stored text "null" gives null, which is returned without
                // calling the factory.
                return await GetDeserializedValueAsync<T>(storedValue);
            }
            catch (Exception)
            {
                // A stored value that does not read as T is replaced by a new one below.
            }
        }

        // Also reached when the key is missing or empty; the new value overwrites whatever was
        // stored.
        var newValue = await valueFactory();
        await SetValueAsync(key, newValue);
        return newValue;
    }

    public async Task<T> GetValueAsync<T>(string key)
    {
        // A failure to read from storage is not caught here and reaches the caller.
        var storedValue = await _storageService.GetItemAsync<string>(key);

        if (string.IsNullOrEmpty(storedValue))
        {
            return default;
        }

        try
        {
            return await GetDeserializedValueAsync<T>(storedValue);
        }
        catch (Exception ex)
        {
            _logger.LogInformation("Error parsing read data from the storage. Error message: {errorMessage}", ex.Message);

            return default;
        }
    }

    /// <summary>
    /// Deserializing is synchronous, and the Task only fits the awaiting callers. Errors are logged
    /// and rethrown so each caller picks its own fallback.
    /// </summary>
    private Task<T> GetDeserializedValueAsync<T>(string storedValue)
    {
        try
        {
            return Task.FromResult(JsonSerializer.Deserialize<T>(storedValue, Constants.BasicJsonSerializerOptions));
        }
        catch (Exception ex)
        {
            _logger.LogInformation("Error deserializing storage restored value. Error message: {errorMessage}.", ex.Message);

            throw;
        }
    }

    /// <summary>
    /// Sets the value in the basic storage service.
    /// </summary>
    public async Task SetValueAsync<T>(string key, T value)
    {
        try
        {
            var stringValue = JsonSerializer.Serialize(value, Constants.BasicJsonSerializerOptions);
            await _storageService.SetItemAsync(key, stringValue);
        }
        catch (Exception ex)
        {
            _logger.LogError("Error setting value in the storage. Error message: {errorMessage}", ex.Message);

            throw;
        }
    }

    public async Task RemoveValueAsync(string key)
    {
        try
        {
            await _storageService.RemoveItemAsync(key);
        }
        catch (Exception ex)
        {
            _logger.LogError("Error removing value from the storage. Error message: {errorMessage}", ex.Message);

            throw;
        }
    }

    public async Task<T> PopValueAsync<T>(string key)
    {
        try
        {
            // GetValueAsync swallows parse errors, so an unreadable value is still removed and
            // default is returned. A removal failure is logged both in RemoveValueAsync and here.
            var value = await GetValueAsync<T>(key);
            await RemoveValueAsync(key);
            return value;
        }
        catch (Exception ex)
        {
            _logger.LogError("Error popping value in the storage. Error message: {errorMessage}", ex.Message);

            throw;
        }
    }
}

/*
 * Places wagers by posting an array of wager requests as JSON to the wager endpoint of the
 * wagering client for one player, then deserializing the reply into WageringRequestResult. A
 * non-success status, a body that deserializes to null, and any transport or parsing error are all
 * written to standard error and rethrown.
 */
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using System.Net.Http.Json;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using System.Runtime.Serialization;
using System.Text.Json;

namespace CALDAFEN.PlayerUI.SDK.Core.Services;

public class WageringService : IWageringService<CreateWagerRequest[]>
{
    private readonly IHttpClientFactory _httpClientFactory;

    public WageringService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    public async Task<WageringRequestResult> PlaceBetAsync(int playerId, CreateWagerRequest[] betRequest)
    {
        var client = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_WAGERING);

        try
        {
            HttpResponseMessage response = await client.PostAsJsonAsync($"wager?playerId={playerId}", betRequest);
            // The message joins status code, reason phrase and body, for example "BadRequest - Bad
            // Request - " followed by the server text.
            if (!response.IsSuccessStatusCode)
                throw new Exception($"{response.StatusCode} - {response.ReasonPhrase} - {await response.Content.ReadAsStringAsync()}");

            var responseData = await response.Content.ReadAsStringAsync();
            // A literal JSON null deserializes to null and is turned into a
            // SerializationException.
            return JsonSerializer.Deserialize<WageringRequestResult>(responseData) ?? throw new SerializationException();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("Error on wagering request: " + ex.Message);
            throw;
        }
    }
}

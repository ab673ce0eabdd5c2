using System.Net;
using System.Net.Http.Headers;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Polly.Retry;

namespace CALDAFEN.PlayerUI.ClientsCore.Handlers;

/// <summary>
///     Check token for HTTP Requests and renew it in case of need.
/// </summary>
/// <param name="tokenService"></param>
/// <param name="navigationManager"></param>
/// <param name="secureStorageService"></param>
/// <param name="logger"></param>
public class CheckTokenHandler(
    ITokenService tokenService,
    NavigationManager navigationManager,
    ISecureStorageService secureStorageService,
    ILogger<CheckTokenHandler> logger) : DelegatingHandler
{
    private readonly ITokenService _tokenService = tokenService;
    private readonly NavigationManager _navigationManager = navigationManager;
    private readonly ISecureStorageService _secureStorageService = secureStorageService;
    private readonly ILogger<CheckTokenHandler> _logger = logger;

    /// <inheritdoc />
    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        // Any status other than 401 is returned as is, including the 503 built below after network
        // failures, so those never trigger a token refresh.
        var responseMessage = await SendRequestAsync(request, cancellationToken);

        if (responseMessage.StatusCode != HttpStatusCode.Unauthorized)
        {
            return responseMessage;
        }

        // Only a 401 leads here. After a successful refresh the request is resent once, never
        // more. The refused response is not handed on, so it is released here.
        responseMessage.Dispose();
        var tokenRefreshed = await _tokenService.RefreshTokenAsync(cancellationToken);

        if (tokenRefreshed)
        {
            responseMessage = await SendRequestAsync(request, cancellationToken);

            if (responseMessage.StatusCode != HttpStatusCode.Unauthorized)
            {
                return responseMessage;
            }

            // A 401 even with a freshly renewed token means the session is rejected, so logout is
            // requested. If the refresh itself fails, the session error is returned without this
            // call.
            responseMessage.Dispose();
            _tokenService.RequestInvalidSessionLogout();
        }

        return GetSessionErrorResponse(request);
    }

    private async Task<HttpResponseMessage> SendRequestAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        // Five retries follow the first try, so up to six sends. The waits are 0.5, 1, 2, 4 and 8
        // seconds, about 15.5 s in all.
        var maxRetries = 5;

        // Only HttpRequestException is retried. Error status codes come back as responses, and
        // other exceptions go straight to the outer catch.
        var policy = Policy
            .Handle<HttpRequestException>()
            .WaitAndRetryAsync(
                Backoff.ExponentialBackoff(TimeSpan.FromSeconds(0.5), maxRetries),
                (exception, time) =>
                {
                    _logger.LogError(
                        "Error in the request. Error message: {errorMessage} at {time}",
                        exception.Message,
                        time
                    );
                });

        try
        {
            return await policy.ExecuteAsync(async (cancelToken) =>
            {
                // The token is read on every attempt, so a resend after a refresh carries the
                // renewed token.
                var accessToken = await _tokenService.GetAccessTokenAsync(cancellationToken);

                var authenticationHeaderValue = new AuthenticationHeaderValue("Bearer", accessToken);
                // The header is replaced rather than added, because the same request object is
                // sent again after a refresh.
                request.Headers.Authorization = authenticationHeaderValue;

                return await base.SendAsync(request, cancelToken);
            }, cancellationToken);
        }
        catch (HttpRequestException e)
        {
            _logger.LogError(
                "Http request error to url: {requestUrl}. Error message: {errorMessage}",
                request.RequestUri,
                e.Message
            );

            // To ensure that we are outside the current component lifecycle.
            await _secureStorageService.SetValueAsync("network-error", true);
            // This runs only after all retries fail. The flag is written before the forced reload
            // so it is stored by the time the page reloads.
            _navigationManager.Refresh(true);

            return new HttpResponseMessage
            {
                StatusCode = HttpStatusCode.ServiceUnavailable,
                ReasonPhrase = "Failed to fetch the resource. Error message: " + e.Message,
                RequestMessage = request
            };
        }
        catch (Exception e)
        {
            // Cancellation lands here too and is rethrown, not turned into a 503.
            _logger.LogWarning(
                "Error on request: {requestUrl}. Error message: {errorMessage}",
                request.RequestUri,
                e.Message
            );

            // Rethrows the exception so unhandled exception can take over.
            throw;
        }
    }

    private static HttpResponseMessage GetSessionErrorResponse(HttpRequestMessage request)
    {
        return new HttpResponseMessage
        {
            StatusCode = HttpStatusCode.Unauthorized,
            ReasonPhrase = "The token is expired or invalid. Requested logout.",
            RequestMessage = request
        };
    }
}

/*
 * Wraps an inner application so that CORS preflights are answered here and responses echo an
 * allowed Origin. AuthenticateAsync records in a field whether the request is an OPTIONS
 * preflight, and ProcessAsync and WriteAsync then read that field, so all three must be called in
 * that order for one request. A preflight gets 204 with the allowed methods and headers and no
 * body, and any other request is passed to the inner application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Web.Authentication;

namespace Wellano.Web;

/// <summary>
/// Serves an application behind CORS: a preflight (OPTIONS) is answered here without
/// authentication; other requests go to the inner application. A request whose Origin is one of
/// the given origins gets it back in Access-Control-Allow-Origin.
/// </summary>
public class CorsProvider(ILog log, IList<string> corsUrls, IList<HttpMethod> allowedMethods, IEnumerable<string> allowedHeaders, IServerApplication inner) : IServerApplication
{
	/// <summary>
	/// Set by AuthenticateAsync, so one instance can serve only one request at a time.
	/// </summary>
	private bool preflight;

	public Task<AuthorizationResult> AuthenticateAsync(HttpRequestInfo request, CancellationToken cancellationToken)
	{
		preflight = request.Method == HttpMethod.Options;
		return preflight ? Task.FromResult(AuthorizationResult.Success) : inner.AuthenticateAsync(request, cancellationToken);
	}

	public async Task<ResponseInfo> ProcessAsync(IServerApplication.ReadBodyAsync readBodyAsync, HttpRequestInfo request, CancellationToken cancellationToken)
	{
		ResponseInfo response;
		if (preflight)
		{
			response = new ResponseInfo { Status = RequestStatus.FromStatusCode(HttpStatusCode.NoContent) };
			// Method names are upper-cased and joined, so Get and Post become "GET, POST".
			response.ResponseHeaders.Add("Access-Control-Allow-Methods", string.Join(", ", allowedMethods.Select(m => m.ToString().ToUpperInvariant())));
			response.ResponseHeaders.Add("Access-Control-Allow-Headers", string.Join(", ", allowedHeaders));
		}
		else
		{
			response = await inner.ProcessAsync(readBodyAsync, request, cancellationToken);
		}

		// Allow-Origin is added to preflight and ordinary responses alike, but only when a single
		// non-null Origin header is present.
		if (request.RequestHeaders.TryFindSingleOrNoneOrdIgnoreCase("Origin", out var origin) && origin is not null)
		{
			if (corsUrls.Contains(origin, StringComparer.OrdinalIgnoreCase))
			{
				response.ResponseHeaders.Add("Access-Control-Allow-Origin", origin);
				response.ResponseHeaders.Add("Vary", "Origin");
			}
			else
			{
				log.WithSource(nameof(CorsProvider)).Debug($"Origin '{origin}' is not allowed");
			}
		}

		return response;
	}

	public Task WriteAsync(HttpRequestInfo requestInfo, Stream stream, CancellationToken cancellationToken) =>
		preflight ? Task.CompletedTask : inner.WriteAsync(requestInfo, stream, cancellationToken);

	public Task CleanUpAsync() => inner.CleanUpAsync();
}

/*
 * Fetches a logon ticket by sending a request to the issuer URL with the current security
 * context's default credentials and taking the MYSAPSSO2 value out of the response's Set-Cookie
 * header. RetrieveLogonTicket drives the flow: it calls RetrieveCookie either directly or inside
 * the caller's impersonation callback, then hands the cookie string to ParseCookie. ParseCookie
 * throws if the cookie is empty or holds no ticket.
 */
using System.Net;
using System.Text.RegularExpressions;
using Wellano.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
	public static class LogonTicketRetriever
	{
		private static readonly Regex MySapSso2Regex = new Regex(
			"MYSAPSSO2\\s*=\\s*([a-z0-9%!]+)",
			RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static string ParseCookie(in string cookie)
		{
			if (string.IsNullOrEmpty(cookie)) {
				throw new ArgumentNullOrEmptyException(nameof(cookie));
			}
			var match = MySapSso2Regex.Match(cookie);
			if (match.Success) {
				// The first group stops at the first character outside letters, digits, '%' and
				// '!', so "MYSAPSSO2=AjQx%3d; path=/" yields "AjQx%3d".
				return match.Groups[1].Captures[0].Value;
			}
			throw new ArgumentOutOfRangeException(nameof(cookie),
				cookie, "Cannot extract logon ticket from cookie");
		}
		private static string RetrieveCookie(in string ticketIssuerUrl)
		{
			var request = WebRequest.Create(ticketIssuerUrl);
			// DefaultCredentials follow the current security context, so inside the impersonation
			// callback they are the impersonated user's.
			request.Credentials = CredentialCache.DefaultCredentials;
			request.PreAuthenticate = true;
			using var response = request.GetResponse();
			return response.Headers[HttpResponseHeader.SetCookie];
		}
		public static string RetrieveLogonTicket(in ILog log, in string ticketIssuerUrl, in Action<Action>? runImpersonated)
		{
			var logWithSource = log.WithSource(nameof(LogonTicketRetriever));
			logWithSource.Debug($"Retrieving logon ticket from {ticketIssuerUrl} ...");
			var cookie = string.Empty;
			if (runImpersonated == null) {
				logWithSource.Debug($"Impersonation is disabled");
				cookie = RetrieveCookie(ticketIssuerUrl);
			} else {
				// Parameters passed with 'in' cannot be captured by a lambda, so the URL is copied
				// to a local first.
				var url = ticketIssuerUrl;
				// If the callback never runs the action, cookie stays empty and ParseCookie
				// throws.
				runImpersonated(() => { cookie = RetrieveCookie(url); });
			}
			var ticketId = ParseCookie(cookie);
			logWithSource.Debug($"Logon ticket received.");
			return ticketId;
		}
	}
}

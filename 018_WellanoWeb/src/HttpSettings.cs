/*
 * Immutable server settings: the web root plus the CORS origins and headers. A null root throws,
 * and null CORS arrays become empty arrays.
 */
using System;

namespace Wellano.Web;

public readonly struct HttpSettings
{
	public HttpSettings(string root) : this(root, [], [])
	{
	}

	public HttpSettings(string root, string[] corsUrls, string[] corsHeaders)
	{
		WwwRoot = root ?? throw new ArgumentNullException(nameof(root));
		CorsUrls = corsUrls ?? [];
		CorsHeaders = corsHeaders ?? [];
	}

	public readonly string WwwRoot;

	public readonly string[] CorsUrls;

	public readonly string[] CorsHeaders;
}

/*
 * Holds the parsed head of one HTTP request. Every guarded setter calls SetterGuard, so once Seal
 * has run, any further change throws InvalidOperationException. Setting Target runs ParseTarget,
 * which splits off the query string, URL-decodes the path and derives ResourcePath and
 * ResourceName. UriParameters parses the stored query lazily on its first read.
 */
using System;
using System.Linq;
using System.Web;

namespace Wellano.Web;

public class HttpRequestInfo
{
	private bool parsingFinished;

	internal bool Finished { get; set; }

	public ushort? Port
	{
		get => port;
		internal set
		{
			SetterGuard();
			port = value;
		}
	}

	public HttpMethod Method
	{
		get => method;
		set
		{
			SetterGuard();
			method = value;
		}
	}

	public TransferEncoding TransferEncoding
	{
		get => transferEncoding;
		internal set
		{
			SetterGuard();
			transferEncoding = value;
		}
	}

	public HttpVersion ProtocolVersion
	{
		get => protocolVersion;
		set
		{
			SetterGuard();
			protocolVersion = value;
		}
	}

	public string Target
	{
		get => target;
		set
		{
			SetterGuard();
			target = ParseTarget(value);
		}
	}

	public HttpMimeType ContentType
	{
		get => contentType;
		set
		{
			SetterGuard();
			contentType = value;
		}
	}

	public HttpAuthInfo AuthInfo
	{
		get => authInfo;
		set
		{
			SetterGuard();
			authInfo = value;
		}
	}

	public NamedValueCollection UriParameters
	{
		// Parsed from the query text that ParseTarget stored, on first access, then cached in
		// uriParameters.
		get => uriParameters ??= uriParametersStr.ParseParameters();
		private set
		{
			SetterGuard();
			uriParameters = value;
		}
	}

	public bool IsSecureConnection
	{
		get => isHttps;
		set
		{
			SetterGuard();
			isHttps = value;
		}
	}

	public bool AcceptsGzip
	{
		get => acceptsGzip;
		set
		{
			SetterGuard();
			acceptsGzip = value;
		}
	}

	/// <summary>
	/// Example: "/api/items%20x/?a=1#f" stores query "a=1", returns "/api/items x/", and sets
	/// ResourcePath to ["api","items x"] and ResourceName to "items x". A target without '?' leaves
	/// the earlier query text unchanged.
	/// </summary>
	public string ParseTarget(string t)
	{
		var spl = t.Split(['?'], 2);
		if (spl.Length > 1)
			uriParametersStr = spl[1].Split(['#'], 2)[0];

		var decoded = HttpUtility.UrlDecode(spl[0]);

		var parts = decoded!.Trim('/').Split('/');
		// For "/" the trimmed path is empty, so ResourcePath becomes [""] and ResourceName becomes
		// "".
		if (parts.Length != 0)
		{
			ResourceName = parts.Last();
			ResourcePath = parts;
		}

		return decoded;
	}

	public void Seal() => parsingFinished = true;

	private void SetterGuard()
	{
		if (parsingFinished)
			throw new InvalidOperationException("Cannot change request data after the parser is finished.");
	}

	private ushort? port;

	private HttpMethod method;

	private TransferEncoding transferEncoding;

	private HttpVersion protocolVersion;

	public long ContentLength
	{
		get => contentLength;
		set
		{
			SetterGuard();
			contentLength = value;
		}
	}

	private long contentLength;

	public bool CloseConnection
	{
		get => closeConnection;
		internal set
		{
			SetterGuard();
			closeConnection = value;
		}
	}

	private bool closeConnection;

	private string target = string.Empty;

	public NamedValueCollection RequestHeaders { get; } = [];

	public string[] ResourcePath { get; private set; } = [];

	public string ResourceName { get; private set; } = string.Empty;

	private string uriParametersStr = string.Empty;

	private NamedValueCollection? uriParameters;

	private bool isHttps;

	private bool acceptsGzip;

	private HttpMimeType contentType;

	private HttpAuthInfo authInfo;
}

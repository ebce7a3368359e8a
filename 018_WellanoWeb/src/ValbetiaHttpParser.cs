/*
 * Incremental HTTP/1.x request parser driven by State: RequestLine, Headers, HeaderEnd, Body,
 * MessageEnd. Each Parse call feeds one chunk of bytes. The head is split into CRLF lines that
 * fill the current HttpRequestInfo, which is sealed at the blank line. The end of the head is
 * signalled by an empty segment, and later calls yield body slices bounded by Content-Length.
 * Bytes past the body are kept in backLog and read as the start of the next request after Reset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Wellano.Common;
using Wellano.Common.Encoding;
using Wellano.Web.Error;

namespace Wellano.Web;

public class ValbetiaHttpParser
{
	public HttpState State { get; private set; }

	/// <summary>
	/// Body bytes emitted so far for the current request; compared with ContentLength to find where
	/// the body ends.
	/// </summary>
	public long BodyRead { get; private set; }

	private HttpRequestInfo CurrentRequest { get; set; }

	/// <summary>
	/// Bytes received that do not yet form a complete CRLF line; used to cap an unterminated line
	/// at 64 KiB.
	/// </summary>
	private int currentLineSize;

	private readonly BytesToLines lineReader = new();

	private readonly BytesToChars bytesToChars = new(1_024 * 16);

	/// <summary>
	/// Holds bytes read past the end of a body, which belong to the next request, until ReadHead
	/// consumes them.
	/// </summary>
	private readonly ReadBuffer<byte> backLog = new();

	public ValbetiaHttpParser() => CurrentRequest = new HttpRequestInfo();

	/// <summary>
	/// Neither backLog nor lineReader is cleared, so bytes already received for the next request
	/// survive. State is set to RequestLine only here; the constructor leaves it at its default.
	/// </summary>
	public HttpRequestInfo Reset()
	{
		currentLineSize = 0;
		State = HttpState.RequestLine;
		CurrentRequest = new HttpRequestInfo();
		BodyRead = 0;
		return CurrentRequest;
	}

	/// <summary>
	/// As an iterator, it does nothing until the result is enumerated, and State advances as items
	/// are pulled. A call that completes the head yields one empty segment and stops, even when
	/// body bytes came in the same chunk. Once State is MessageEnd, it yields nothing.
	/// </summary>
	public IEnumerable<ArraySegment<byte>> Parse(ArraySegment<byte> segment)
	{
		while (State != HttpState.MessageEnd)
		{
			switch (State)
			{
				case HttpState.MessageEnd:
					yield break;
				case HttpState.RequestLine:
				case HttpState.Headers:
					ReadHead(segment);
					// The blank line has not arrived, so more bytes are needed. On HeaderEnd the
					// loop runs again to handle it.
					if (State is HttpState.RequestLine or HttpState.Headers)
						yield break;
					break;
				case HttpState.HeaderEnd:
					HandleHeaderEnd();
					// It is yielded even when HandleHeaderEnd has moved straight to MessageEnd.
					yield return new ArraySegment<byte>([]);
					yield break;
				case HttpState.Body:
					// Bytes after the blank line that lineReader kept from the head are emitted
					// before the new segment.
					var remaining = lineReader.GetRemaining();

					if (remaining.Count > 0)
						foreach (var s in HandleBody(remaining))
							yield return s;

					// If the remaining bytes already finished the body, this call finds 0 bytes
					// available, moves the whole segment into backLog and yields an empty segment.
					foreach (var s in HandleBody(segment))
						yield return s;

					yield break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}

	private IEnumerable<ArraySegment<byte>> HandleBody(ArraySegment<byte> segment)
	{
		if (CurrentRequest.TransferEncoding == TransferEncoding.Close)
		{
			// Example: ContentLength 10, BodyRead 6 and an 8-byte segment give available = 4. Four
			// bytes are yielded and the other 4 go to backLog.
			if (segment.Count + BodyRead >= CurrentRequest.ContentLength)
			{
				var available = (int)(CurrentRequest.ContentLength - BodyRead);
				BodyRead = CurrentRequest.ContentLength;
				State = HttpState.MessageEnd;

				var leftover = new ArraySegment<byte>(segment.Array, segment.Offset + available, segment.Count - available);
				backLog.CopyToBuffer(ref leftover);

				yield return new ArraySegment<byte>(segment.Array, segment.Offset, available);
				yield break;
			}
			BodyRead += segment.Count;
			yield return segment;
			yield break;
		}
		throw HttpException.InternalServerError("Body could not be processed.", null, false);
	}

	private void HandleHeaderEnd()
	{
		// ContentLength is 0 both for an explicit zero and when the header is absent.
		if (CurrentRequest is { TransferEncoding: TransferEncoding.Close, ContentLength: 0 })
		{
			State = HttpState.MessageEnd;
			return;
		}

		// State is set to Body before the chunked check, so a chunked request leaves the parser in
		// Body after the 501.
		State = HttpState.Body;
		var e = CurrentRequest.TransferEncoding;
		if (e == TransferEncoding.Chunked)
		{
			throw HttpException.NotImplemented("Chunked encoding is not supported yet.");
		}
	}

	private void ReadHead(ArraySegment<byte> segment)
	{
		//fast path skips backLog process if empty
		var originalSegment = segment;

		// Leftover bytes of the previous message come first. The new segment is copied into
		// backLog, and the flushed backLog contents are parsed in its place.
		if (backLog.ElementsCount > 0)
		{
			backLog.CopyToBuffer(ref segment);
			originalSegment = backLog.Flush();
		}

		// New bytes are added here, and each complete line subtracts its length plus 2 for CRLF.
		// What stays is the size of the unfinished line. An overflow throws instead of wrapping.
		currentLineSize = checked(currentLineSize + segment.Count);

		foreach (var line in lineReader.SplitCrLf(originalSegment))
		{
			currentLineSize = checked(currentLineSize - (line.Count + 2));
			switch (State)
			{
				case HttpState.RequestLine:
					ReadRequestLine(line);
					State = HttpState.Headers;
					break;
				case HttpState.Headers:
					ReadHeader(line);
					// Returning at the blank line stops the split, leaving the bytes after it with
					// lineReader for the body.
					if (State == HttpState.HeaderEnd)
						return;
					break;
				default: //should never happen 
					throw HttpException.InternalServerError("Invalid state during reading the http requests head.");
			}
		}

		// Example: 70,000 bytes without a CRLF raise 414 during the request line and 400 during
		// the headers. This check is skipped once the head is complete.
		if (currentLineSize > 1024 * 64)
		{
			throw State switch
			{
				HttpState.RequestLine => HttpException.RequestUriTooLong(""),
				HttpState.Headers => HttpException.BadRequest(""),

				//should never happen but otherwise the compiler complains 
				_ => throw new InvalidOperationException("Cannot act on validation of headers after reading all headers.")
			};
		}
	}

	/// <summary>
	/// Flushes the remaining bytes in the header line buffer returning the number bytes after body beginning discarded
	/// </summary>
	internal int Cleanup() => checked(lineReader.GetRemaining().Count + backLog.Flush().Count);

	private void ReadHeader(ArraySegment<byte> line)
	{
		// After Seal, every guarded setter on the request throws, so all typed values must be
		// applied before this point.
		if (line.Count == 0)
		{
			// End of headers
			State = HttpState.HeaderEnd;
			CurrentRequest.Seal();
			return;
		}

		// Parse header name
		var index = ReadHeaderName(line, out var name);
		// A line that starts with whitespace is dropped without error.
		if (index == -1)
			return;

		// Skip leading whitespace
		while (index < line.Count && char.IsWhiteSpace((char)line.Array![line.Offset + index]))
			index++;

		// Parse header value
		var value = ReadHeaderValue(line, index);

		// Typed fields are set before the raw header is stored, so a value that throws here never
		// reaches RequestHeaders. For typed fields, a later duplicate overwrites an earlier one.
		AddHeaderIfKnown(name, value);

		CurrentRequest.RequestHeaders.Add(name, value);
	}

	private void AddHeaderIfKnown(string key, string value)
	{
		var req = CurrentRequest;
		// Header names match case-insensitively. Names not listed here are only stored in
		// RequestHeaders.
		switch (key.ToUpperInvariant())
		{
			case "CONNECTION":
				// Only "close" in any case sets the flag; any other value clears it.
				req.CloseConnection = value.Equals("Close", StringComparison.OrdinalIgnoreCase);
				break;
			case "HOST":
				try
				{
					// The port comes after the last colon: "host:8080" gives 8080. A trailing
					// colon or no colon leaves Port unset, and a non-numeric or out-of-range port
					// becomes a 400.
					var index = value.LastIndexOf(':');
					if (index != -1)
						if (index < value.Length - 1)
							req.Port = ushort.Parse(value.Substring(index + 1, value.Length - index - 1));
				}
				catch
				{
					throw HttpException.BadRequest("");
				}
				break;
			case "ACCEPT-ENCODING":
				// This is a case-sensitive substring test.
				req.AcceptsGzip = value.Contains("gzip");
				break;
			case "TRANSFER-ENCODING":
				// Any value containing "chunked" selects Chunked; every other value counts as a
				// length-delimited body.
				req.TransferEncoding = value.Contains("chunked") ? TransferEncoding.Chunked : TransferEncoding.Close;
				break;
			case "CONTENT-LENGTH":
				var contentLength = long.Parse(value);
				if (contentLength < 0)
					throw HttpException.BadRequest("Invalid content length.");
				req.ContentLength = contentLength;
				break;
			case "CONTENT-TYPE":
				if (value.Length == 0) break;
				req.ContentType = MimeTypeParser.ParseMimeType(value);
				break;
			case "AUTHORIZATION":
				// An empty separator array splits on whitespace. Anything other than exactly a
				// scheme and a credential, including a doubled space, falls back to Unknown.
				var parts = value.Split(Array.Empty<char>());
				if (parts.Length != 2)
				{
					req.AuthInfo = new HttpAuthInfo(HttpAuthScheme.Unknown);
					break;
				}

				var scheme = parts[0].ToUpperInvariant();
				switch (scheme)
				{
					case "BASIC":
						var bytes = Convert.FromBase64String(parts[1]);
						var credentials = Utf8NoPreamble.Instance.GetString(bytes);
						// The split is at the first colon only, so "user:pa:ss" gives user "user"
						// and password "pa:ss".
						var userPassword = credentials.Split([':'], 2);
						req.AuthInfo = new HttpAuthInfo(HttpAuthScheme.Basic, userPassword[0], userPassword[1]);
						break;

					case "NEGOTIATE":
						req.AuthInfo = new HttpAuthInfo(HttpAuthScheme.Negotiate, string.Empty, parts[1]);
						break;

					default:
						req.AuthInfo = new HttpAuthInfo(HttpAuthScheme.Unknown);
						break;
				}
				break;
		}
	}

	private void ReadRequestLine(ArraySegment<byte> line)
	{
		//string =  token SP token SP token
		//token = 1*TCHAR  
		//TCHAR = VCHAR plus any UTF-8 codepoint 128–255 without whitespace
		//VCHAR = 0x21–0x7E printable symbols 
		var methodEnd = ReadMethod(line, out var method);
		CurrentRequest.Method = method;

		var targetEnd = ReadTarget(line, methodEnd, out var target);
		// Assigning Target runs ParseTarget, which also fills the query, ResourcePath and
		// ResourceName.
		CurrentRequest.Target = target;

		// ReadMethod returns the index after its space, and ReadTarget returns the target length
		// plus one. For "GET /a HTTP/1.1", 4 + 3 = 7, leaving exactly 8 bytes.
		CurrentRequest.ProtocolVersion = ReadVersion(line, targetEnd + methodEnd);
	}

	private static int ReadMethod(Span<byte> line, out HttpMethod method)
	{
		// Methods are matched byte by byte and case-sensitively, so "get" gets a 501 like any
		// unlisted method.
		var index = line.IndexOf((byte)' ');
		if (index == -1) throw HttpException.BadRequest("Malformed HTTP request line. No Method found.");
		ReadOnlySpan<byte> methodSlice = line.Slice(0, index);
		switch (methodSlice.Length)
		{
			//GET 
			case 3:
				if (methodSlice[0] == 'G' && methodSlice[1] == 'E' && methodSlice[2] == 'T')
				{
					method = HttpMethod.Get;
					return index + 1;
				}
				break;

			//POST
			case 4:
				if (methodSlice[0] == 'P' && methodSlice[1] == 'O' && methodSlice[2] == 'S' && methodSlice[3] == 'T')
				{
					method = HttpMethod.Post;
					return index + 1;
				}
				break;

			//DELETE
			case 6:
				if (methodSlice[0] == 'D' && methodSlice[1] == 'E' && methodSlice[2] == 'L' && methodSlice[3] == 'E' && methodSlice[4] == 'T' && methodSlice[5] == 'E')
				{
					method = HttpMethod.Delete;
					return index + 1;
				}
				break;

			//OPTIONS
			case 7:
				if (methodSlice[0] == 'O' && methodSlice[1] == 'P' && methodSlice[2] == 'T' && methodSlice[3] == 'I' && methodSlice[4] == 'O' && methodSlice[5] == 'N' && methodSlice[6] == 'S')
				{
					method = HttpMethod.Options;
					return index + 1;
				}
				break;
		}

		throw HttpException.NotImplemented("Method not supported: '" + Utf8NoPreamble.Instance.GetString(methodSlice) + "'");
	}

	private int ReadTarget(ArraySegment<byte> line, int offset, out string s)
	{
		// The target runs from offset to the next space; a line with no further space gets a 400.
		for (var i = offset; i < line.Count; i++)
		{
			var current = line.Array![line.Offset + i];
			if (current == ' ')
			{
				var targetBytes = new ArraySegment<byte>(line.Array, line.Offset + offset, i - offset);
				var targetChars = bytesToChars.Decode(targetBytes);

				s = new string(targetChars.Array, targetChars.Offset, targetChars.Count);
				if (string.IsNullOrWhiteSpace(s))
					throw HttpException.BadRequest("Malformed request target resource.");
				return i - offset + 1;
			}
		}

		throw HttpException.BadRequest("The request target was not supplied in a valid format.");
	}

	private static HttpVersion ReadVersion(ArraySegment<byte> line, int offset)
	{
		// Only the byte at +5 and, for major 1, the byte at +7 are inspected; the other bytes of
		// the 8 are not compared.
		if (line.Count - offset != 8)
			throw HttpException.BadRequest("Invalid HTTP version format.");

		//expected format: HTTP/1.1
		//offset should be at H
		return line.Array![line.Offset + offset + 5] switch
		{
			(byte)'1' => line.Array[line.Offset + offset + 7] switch
			{
				(byte)'0' => HttpVersion.v1_0,
				(byte)'1' => HttpVersion.v1_1,
				_ => throw HttpException.BadRequest("Invalid HTTP version")
			},
			(byte)'2' => HttpVersion.v2_0,
			(byte)'3' => HttpVersion.v3_0,
			_ => throw HttpException.BadRequest("Invalid HTTP version")
		};
	}

	/// <summary>
	/// Reads a header name out of the given line
	/// </summary>
	/// <param name="line">The header line</param>
	/// <param name="name">The output string for the header name</param>
	/// <returns>-1 if the first character in the line was a space, else the index of the tag name as int</returns>
	private int ReadHeaderName(ArraySegment<byte> line, out string name)
	{
		// ReadHeader has already returned on empty lines, so the first byte exists.
		if (char.IsWhiteSpace((char)line.Array![line.Offset]))
		{
			name = string.Empty;
			return -1;
		}

		for (var i = 0; i < line.Count; i++)
		{
			var current = line.Array![line.Offset + i];
			if (current == ':')
			{
				if (i == 0 || (i == 1 && line.Array![line.Offset + i] is (byte)'\t' or (byte)' '))
					throw HttpException.BadRequest("Cannot have an empty header name.");

				var nameBytes = new ArraySegment<byte>(line.Array, line.Offset, i);
				var decoded = bytesToChars.Decode(nameBytes);
				name = new string(decoded.Array!, decoded.Offset, i);
				// The returned index points just past the colon, where ReadHeader starts skipping
				// whitespace.
				return i + 1;
			}

			if (current is (byte)' ' or (byte)'\t')
				if (i != 0)
					throw HttpException.BadRequest("Whitespaces are not allowed in header names.");
		}

		// A line without a colon ends here with a FormatException rather than an HttpException.
		throw new FormatException("Invalid header format.");
	}

	private string ReadHeaderValue(ArraySegment<byte> line, int offset)
	{
		if (offset == line.Count) return string.Empty;

		var valueBytes = new ArraySegment<byte>(line.Array!, line.Offset + offset, line.Count - offset);
		var charBytes = bytesToChars.Decode(valueBytes);
		var value = new string(charBytes.Array!, charBytes.Offset, charBytes.Count);
		// ReadHeader already skipped leading whitespace; here only trailing spaces and tabs go, so
		// "a.b" followed by a space and a tab becomes "a.b".
		return value.TrimEnd(' ', '\t');
	}
}

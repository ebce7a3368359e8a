using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Io;
using Wellano.Logging;
using Wellano.Web.Authentication;

namespace Wellano.Web;

/// <summary>
/// Serves HTTP/1.x requests on one connection, one after another: each is parsed with
/// ValbetiaHttpParser, handed to a fresh application from the app context (authenticate, process,
/// write, clean up) and answered through ValbetiaHttpGenerator. The connection stays open until
/// the client closes it, asks to close, speaks HTTP/1.0, or a request fails.
/// </summary>
public sealed class HttpServer<TIo> : IServer where TIo : IChannel
{
	private readonly TIo io;
	private readonly IAppContext appContext;
	private readonly HttpSettings settings;
	private readonly LogWithSource log;
	private readonly ValbetiaHttpParser parser = new();
	private readonly byte[] buffer = new byte[8192];

	public HttpServer(TIo io, IAppContext appContext, HttpSettings settings, ILog log)
	{
		this.io = io;
		this.appContext = appContext;
		this.settings = settings;
		this.log = log.WithSource("HttpServer");
	}

	public async Task RunAsync(CancellationToken cancellationToken)
	{
		var keepAlive = true;
		while (keepAlive && !cancellationToken.IsCancellationRequested)
		{
			var request = parser.Reset();
			request.IsSecureConnection = io.IsSecure();
			try
			{
				if (!await ReadHeadAsync(cancellationToken))
					return;
			}
			catch (Exception e) when (e is not IOException and not OperationCanceledException)
			{
				// The head could not be read, so the version to answer with is taken as HTTP/1.1.
				var failed = new HttpRequestInfo { ProtocolVersion = HttpVersion.v1_1 };
				await RespondAsync(failed, new HttpResponseInfo(RequestStatus.FromException(e)), null, cancellationToken);
				return;
			}

			keepAlive = await ServeAsync(request, cancellationToken)
				&& !request.CloseConnection && request.ProtocolVersion != HttpVersion.v1_0;
		}
	}

	/// <summary>
	/// Returns false when the client closed the connection before sending a request.
	/// </summary>
	private async Task<bool> ReadHeadAsync(CancellationToken cancellationToken)
	{
		// Bytes that followed the previous request are parsed first.
		var segment = new ArraySegment<byte>(buffer, 0, 0);
		while (true)
		{
			foreach (var _ in parser.Parse(segment))
				return true;
			var n = await io.ReadAsync(buffer, cancellationToken);
			if (n <= 0)
				return false;
			segment = new ArraySegment<byte>(buffer, 0, n);
		}
	}

	private async IAsyncEnumerable<ReadOnlyMemory<byte>> ReadBodyAsync(HttpRequestInfo request, [EnumeratorCancellation] CancellationToken cancellationToken)
	{
		var segment = new ArraySegment<byte>(buffer, 0, 0);
		while (parser.State != HttpState.MessageEnd)
		{
			foreach (var part in parser.Parse(segment))
				if (part.Count > 0)
					yield return part;
			if (parser.State == HttpState.MessageEnd)
				yield break;
			var n = await io.ReadAsync(buffer, cancellationToken);
			if (n <= 0)
				throw new EndOfStreamException("The connection closed within the request body.");
			segment = new ArraySegment<byte>(buffer, 0, n);
		}
	}

	/// <summary>
	/// Returns whether the connection may serve another request.
	/// </summary>
	private async Task<bool> ServeAsync(HttpRequestInfo request, CancellationToken cancellationToken)
	{
		var app = appContext.GenerateApp(settings);
		try
		{
			HttpResponseInfo response;
			try
			{
				var authorization = await app.AuthenticateAsync(request, cancellationToken);
				response = authorization.IsSuccess()
					? new HttpResponseInfo(authorization, await app.ProcessAsync(ReadBodyAsync, request, cancellationToken))
					: new HttpResponseInfo(authorization);
			}
			catch (Exception e) when (e is not IOException and not OperationCanceledException)
			{
				log.Err($"The request failed.", e);
				response = new HttpResponseInfo(RequestStatus.FromException(e));
			}

			await RespondAsync(request, response, app, cancellationToken);
			if (!response.IsSuccess())
				return false;
			// A body the application did not read is skipped, so the next request starts after it.
			await foreach (var _ in ReadBodyAsync(request, cancellationToken))
			{
			}

			return true;
		}
		finally
		{
			await app.CleanUpAsync();
		}
	}

	private async Task RespondAsync(HttpRequestInfo request, HttpResponseInfo response, IServerApplication? app, CancellationToken cancellationToken)
	{
		var generator = new ValbetiaHttpGenerator(in response, in request);
		await WriteAsync(generator.MakeStatusLine(), cancellationToken);
		await WriteAsync(generator.MakeHeaders(), cancellationToken);
		if (!response.IsSuccess() && !response.WritesCustomErrorInfo())
		{
			await io.WriteAsync(generator.MakeErrorPayload(), cancellationToken);
		}
		else if (app is not null)
		{
			await using var payload = new PayloadStream(this, generator, cancellationToken);
			if (generator.ContentEncoding == ContentEncoding.Gzip)
			{
				await using var gzip = new GZipStream(payload, CompressionLevel.Fastest, leaveOpen: true);
				await app.WriteAsync(request, gzip, cancellationToken);
			}
			else
			{
				await app.WriteAsync(request, payload, cancellationToken);
			}
		}

		await WriteAsync(generator.Flush(), cancellationToken);
		await io.FlushAsync(cancellationToken);
	}

	private async Task WriteAsync(IEnumerable<ArraySegment<byte>> segments, CancellationToken cancellationToken)
	{
		foreach (var segment in segments)
			if (segment.Count > 0)
				await io.WriteAsync(segment, cancellationToken);
	}

	/// <summary>
	/// The response body as the application writes it: each write passes through the generator,
	/// which cuts it to the content length or into chunks.
	/// </summary>
	private sealed class PayloadStream(HttpServer<TIo> server, ValbetiaHttpGenerator generator, CancellationToken cancellationToken) : Stream
	{
		public override bool CanRead => false;
		public override bool CanSeek => false;
		public override bool CanWrite => true;
		public override long Length => throw new NotSupportedException();
		public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

		public override void Write(byte[] data, int offset, int count) =>
			WriteAsync(data, offset, count, cancellationToken).GetAwaiter().GetResult();

		public override Task WriteAsync(byte[] data, int offset, int count, CancellationToken token) =>
			server.WriteAsync(generator.MakePayload(new ArraySegment<byte>(data, offset, count).ToArray()), token);

		public override ValueTask WriteAsync(ReadOnlyMemory<byte> data, CancellationToken token) =>
			new(server.WriteAsync(generator.MakePayload(data.ToArray()), token));

		public override void Flush()
		{
		}

		public override int Read(byte[] data, int offset, int count) => throw new NotSupportedException();
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();
	}
}

/// <summary>
/// Builds an HttpServer for each accepted connection, all sharing one app context, settings and
/// log.
/// </summary>
public sealed class HttpServerBuilder(IAppContext appContext, HttpSettings settings, ILog log) : IServerBuilder
{
	public bool SupportsChannels() => true;

	public IServer Build<TIo>(TIo io) where TIo : IChannel => new HttpServer<TIo>(io, appContext, settings, log);

	public IServer Build(Stream s) => Build(s.AsChannel());
}

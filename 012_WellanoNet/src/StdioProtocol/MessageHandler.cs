/*
 * Tracks running extractions and answers stdio control messages that cancel them. Each extraction
 * is registered under a unique timestamp with its own cancellation source. Entries live in one
 * list guarded by a single-slot semaphore, which registration, removal, the cancel commands and
 * disposal all take. ProcessAsync dispatches each incoming message: cancel commands remove
 * matching entries, cancel them and yield acknowledgements; acks go to the waiting registrations
 * and subscribers; shutdown cancels everything and ends processing by throwing. Disposal runs once
 * and disposes the entries before the worker source and the semaphore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.SyntacticSugar;

namespace Wellano.Net.StdioProtocol;

public class MessageHandler : IMessageHandler, IAsyncDisposable
{
	private readonly LogWithSource log;
	private readonly MessageRegistrations registrations;
	private readonly MessageSubscriptions subscriptions;

	public MessageHandler(ILog l)
	{
		log = l.WithSource(nameof(MessageHandler));
		registrations = new(64);
		subscriptions = new(4);
	}

	/// <summary>
	/// Single-slot semaphore guarding Extractions; it is not reentrant, so no method may wait on it
	/// while already holding it.
	/// </summary>
	private readonly SemaphoreSlim sync = new(1, 1);
	/// <summary>
	/// Cancelled by a Shutdown message or by CancelAsync; callers observe it through Token().
	/// </summary>
	private readonly CancellationTokenSource workerCts = new();
	/// <summary>
	/// Set to 1 once by DisposeAsync; UnregisterAsync reads it to skip work after disposal.
	/// </summary>
	private int disposed;

	public CancellationToken Token() => workerCts.Token;

	public async Task UnregisterAsync(DateTime timestamp)
	{
		if (Volatile.Read(ref disposed) != 0) return;
		await sync.WaitAsync();
		try
		{

			var idx = Find(Extractions, i => i.Timestamp == timestamp);
			if (idx != -1)
			{
				var item = Extractions[idx];
				// Disposes the removed entry when this block ends, after it has left the list.
				using var check = item;
				Extractions.RemoveAt(idx);
			}
		}
		finally
		{
			sync.Release();
		}
	}
	public async Task<CancellationToken> TryRegisterAsync(DateTime timestamp,
		ValidPath name,
		CancellationToken currentScope)
	{
		await sync.WaitAsync(currentScope);
		try
		{

			// Timestamps are the key, so a second registration with the same timestamp is rejected
			// rather than replacing the first.
			if (Find(Extractions, i => i.Timestamp == timestamp) > -1)
				throw new InvalidOperationException(
					$"The run of {name.ToStringPath()} (${timestamp.AsWebLocalString()}) is already registered.");

			// Linking makes a cancellation of the caller's scope also cancel the returned token;
			// with None there is nothing to link, so a standalone source is made.
			var cts = currentScope == CancellationToken.None
				? new CancellationTokenSource()
				: CancellationTokenSource.CreateLinkedTokenSource(currentScope);
			Extractions.Add(new ExtractionCancellationInfo(
				cts,
				name,
				timestamp));
			return cts.Token;
		}
		finally { sync.Release(); }
	}

	private List<ExtractionCancellationInfo> Extractions { get; } = new();

	public AckSubscription Subscribe(uint id, Action<ReadOnlyMemory<byte>> handler)
		=> subscriptions.Subscribe(id, handler);

	public Task RegisterAck(uint id, CancellationToken cancellationToken)
		=> registrations.Register(id, cancellationToken);

	public async IAsyncEnumerable<StdioMessage> ProcessAsync(
		StdioMessage msg,
		[EnumeratorCancellation]
		CancellationToken cancellationToken)
	{
		log.Debug($"Processing {msg.Command} with id {msg.Id} from {msg.Sender}");
		switch (msg.Command)
		{
			case StdioCommand.Shutdown:
				await ShutdownAsync();
				break;
			case StdioCommand.CancelSingle:
				// A null result means no entry matched, and then no acknowledgement is yielded.
				if (await TryAbortAsync(msg, CancellationToken.None) is { } ack)
					yield return ack;
				break;
			case StdioCommand.CancelAll:
				await foreach (var item in TryCancelAllAsync(msg, CancellationToken.None))
					yield return item;
				break;
			case StdioCommand.Ack:
				registrations.TrySignal(msg.Id, log);
				subscriptions.NotifySubscribers(msg);
				break;
			case StdioCommand.Err:
				// A default Id means the message cannot be tied to a request, so the sender is
				// logged instead.
				log.Warn(msg.Id != default
					? (FormattableString)$"Message with id {msg.Id} ran into an error."
					: $"A message {msg.Sender} ran into an error.");
				break;
			default:
				log.Warn($"Command not implemented!");
				break;
		}
	}

	private async Task ShutdownAsync()
	{
		log.Inform($"Received cancellation command from server. Stopping operations...");
		// Entries are cancelled in parallel with the worker source and are left in the list;
		// disposal releases them later.
		var runTasks = Extractions
			.Select(cts => Task.Run(async () => await cts.Cts.CancelAsync()))
			.ToArray();
		try
		{
			await workerCts.CancelAsync();
		}
		catch (Exception ex)
		{
			log.Warn($"Error during worker shutdown. {ex}");
		}

		await Task.WhenAll(runTasks);
		// Throwing after all cancellations finish ends the enumeration of ProcessAsync with a
		// cancellation for its caller.
		throw new OperationCanceledException();
	}

	private async Task<StdioMessage?> TryAbortAsync(StdioMessage message, CancellationToken cancellationToken)
	{
		var timestamp = message.ContentAsTimestamp();
		// reduce manipulation scope to critical section to avoid blocking registration attempts while cancelling extraction
		ExtractionCancellationInfo? toCancel=null;
		await sync.WaitAsync(cancellationToken);
		try
		{
			for (int i = 0; i < Extractions.Count; i++)
			{
				var info = Extractions[i];
				if (info.Timestamp != timestamp) continue;
				Extractions.RemoveAt(i);
				toCancel = info;
			}
		}
		finally { sync.Release(); }

		if (toCancel is null) return null;

		await CancelExtractionAsync(toCancel);
		return StdioMessage.NewAck(message.Id);
	}

	private async IAsyncEnumerable<StdioMessage> TryCancelAllAsync(StdioMessage message,
		[EnumeratorCancellation] CancellationToken cancellationToken)
	{
		// An empty payload carries no name, so the request fails before the lock is taken.
		if (message.Payload.Length == 0)
			throw new InvalidOperationException("Cannot cancel extraction without an identifier.");
		var parts = ValidPathExt.IntoParts(message.Payload.Span);
		var name = ValidPath.FromRawSegments(parts.ToArray());
		log.Inform($"Attempting cancellation of extraction with name {name.ToStringPath()}");
		// The lock is held across each yield below, so registrations wait until the caller has
		// consumed the per-entry acknowledgements.
		await sync.WaitAsync(cancellationToken);
		try
		{
			// With no entries the loop is skipped and only the final acknowledgement is sent.
			for (int i = 0; i < Extractions.Count; i++)
			{
				var info = Extractions[i];
				if (info.Name != name) continue;
				log.Inform($"Extraction found. Cancelling {info.Timestamp.AsPersistenceUtcString()}");
				Extractions.RemoveAt(i);
				// Steps back so the entry shifted into slot i is checked. With matches A and B at
				// 0 and 1, removing A moves B to 0, and i returns to 0 after the increment.
				i--;
				await ExceptionHandling.InvokeIgnoreExceptionsAsync(() => CancelExtractionAsync(info));
				// Each cancelled entry gets an acknowledgement carrying its timestamp; the final
				// one below, without a timestamp, marks the end.
				yield return StdioMessage.NewAck(message.Id, info.Timestamp);
			}
		}
		finally { sync.Release(); }

		yield return StdioMessage.NewAck(message.Id);
	}

	/// <summary>
	/// Linear scan returning the index of the first match, or -1 when none matches.
	/// </summary>
	private static int Find(List<ExtractionCancellationInfo> items, Predicate<ExtractionCancellationInfo> pred)
	{
		for (int i = 0; i < items.Count; i++)
			if (pred(items[i]))
				return i;
		return -1;
	}

	private async Task CancelExtractionAsync(ExtractionCancellationInfo toCancel)
	{
		log.Inform($"Attempting cancellation of extraction '{toCancel.Timestamp.AsWebUtcString()}'");
		try
		{
			// Failures from cancellation callbacks are logged here and not rethrown, so the
			// callers continue.
			await toCancel.Cts.CancelAsync();
		}
		catch (Exception ex)
		{
			log.Err($"Error during cancellation of extraction '{toCancel.Timestamp.AsWebUtcString()}'.", ex);
		}
	}

	public async ValueTask CancelAsync()
	{
		await sync.WaitAsync();
		try
		{
			try
			{
				await ExceptionHandling.InvokeIgnoreExceptionsAsync(workerCts.CancelAsync);
			}
			catch
			{
			}
		}
		finally
		{
			// The semaphore must be released before DisposeAsync, which waits on it again and
			// would otherwise block forever.
			sync.Release();
			await DisposeAsync();
		}
	}

	public async ValueTask DisposeAsync()
	{
		// Exchange lets only the first caller proceed; later calls return at once.
		if (Interlocked.Exchange(ref disposed, 1) != 0) return;
		await sync.WaitAsync();
		try
		{
			foreach (var extractionInfo in Extractions)
				extractionInfo.Dispose();
		}
		finally
		{
			sync.Release();
			// The worker source and the semaphore are disposed only after the entries are disposed
			// and the lock is released.
			await DisposeResourceAsync(workerCts);
			await DisposeResourceAsync(sync);
		}
	}

	internal static async ValueTask DisposeResourceAsync(IDisposable resource)
	{
		// Prefers asynchronous disposal when the resource offers it, else disposes synchronously.
		if (resource is IAsyncDisposable asyncDisposable)
			await asyncDisposable.DisposeAsync();
		else
			resource.Dispose();
	}
}

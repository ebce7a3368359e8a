using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.Core;

namespace Wellano.Net.StdioProtocol;

/// <summary>
/// Handles messages receivable by program. As such,
/// this is an entry point for custom functionality.
/// </summary>
public interface IExtractionCancellationRegister
{
    /// <summary>
    /// Registers the extraction process in a task associated with it.
    /// After this call completes, the timestamp should have been communicated to the caller
    /// and, if cancel or cancelall commands arrive,
    /// the cancellation token returned from the extractors will be signalled.
    /// </summary>
    public Task UnregisterAsync(DateTime timestamp);
    
    /// <summary>
    /// Registers an extraction task by timestamp and is expected to return a cancellation token.
    /// The associated cancellation token of this method gets cancelled when a
    /// cancel task with the associated timestamp arrives
    /// OR
    /// when a cancell all command arrives.
    /// The Id to match a message against comes from the CancelSingle command.
    /// If the cancellation token is already registered,
    /// Nothing should be guaranteed.
    /// </summary>
    public Task<CancellationToken> TryRegisterAsync(DateTime timestamp, ValidPath name, CancellationToken currentScope);
}

/// <summary>
/// StdioHandler forwards to this contract. It calls ProcessAsync from its reader thread for one
/// message at a time and writes and flushes each yielded response before taking the next.
/// Exceptions thrown during that enumeration are logged and the reader moves on.
/// </summary>
public interface IMessageHandler : IAsyncDisposable
{
    /// <summary>
    /// When this token is cancelled, the reader loop stops before it parses the next message.
    /// </summary>
    public CancellationToken Token();

    /// <summary>
    /// Processes a message and gives back responses.
    /// Responses directly get send back to the service on stdout is IMessageHandler is used as is.
    /// </summary>
    public IAsyncEnumerable<StdioMessage> ProcessAsync(StdioMessage msg, CancellationToken cancellationToken);
    
    /// <summary>
    /// Delegates the message handler to register the current extrator on things like timestamp, etc...
    /// </summary>
    public Task UnregisterAsync(DateTime timestamp);
    
    /// <summary>
    /// Delegates to the message handler to register the current extractor so that cancellation may properly work.
    /// </summary>
    public Task<CancellationToken> TryRegisterAsync(DateTime timestamp, ValidPath name, CancellationToken currentScope);
    
    /// <summary>
    /// Subscribes to responses by some known trace ID. For example, this applies to
    /// asking for ACK, asking for cancellation, ...
    /// Returns the subscription. Remember to dispose it when done!
    /// </summary>
    public AckSubscription Subscribe(uint id, Action<ReadOnlyMemory<byte>> handler);
        
    /// <summary>
    /// Awaits an ACK.
    /// Timeout applies.
    /// </summary>
    public Task RegisterAck(uint id, CancellationToken cancellationToken);

    /// <summary>
    /// Issues a restart for extraction, when possible.
    /// </summary>
    public ValueTask CancelAsync();
}

/*
 * Declares the two sides of an extraction run: one waits for a destination and reports rows or an
 * error, the other writes its stream to a destination. RunStatus lists internal run phases.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Persistence.Core;

namespace Wellano.Runtime;

public interface INeedDestination : IAsyncDisposable
{
    bool TryGetRows(out ulong rowsCount);
    void SetDestination(IDestination dest);
    void SetError(Exception exception);
}

public interface IWriteToDestination : IAsyncDisposable
{
    DateTime StartedAt { get; }
    ValidPath ExtractionName { get; }
    Task WriteToDestinationAsync(Stream stream);
}

enum RunStatus
{
    Init,
    DataAvailable,
    Running,
}

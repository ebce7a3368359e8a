/*
 * Holds a cancellation source, path and timestamp; disposing it frees the source.
 */
using Wellano.Persistence.Core;

namespace Wellano.Net.StdioProtocol;

public record ExtractionCancellationInfo(CancellationTokenSource Cts, ValidPath Name, DateTime Timestamp) : IDisposable
{
	/// <summary>
	/// A null source is skipped without error.
	/// </summary>
	public void Dispose() => Cts?.Dispose();
}

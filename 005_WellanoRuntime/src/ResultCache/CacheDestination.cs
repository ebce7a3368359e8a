/*
 * Forwards result tables to a column writer built from the given result columns. PrepareForResults
 * hands the writer its output stream, WriteResultTableAsync passes each table to it,
 * CompleteResults finalizes the output and Dispose releases the writer.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Extractors.Common;

namespace Wellano.Runtime.ResultCache;

public class CacheDestination
{
	public CacheDestination(IList<ResultColumn> resultColumns) {
		writer = new ResultColumnCsvWriter(resultColumns);
	}

	/// <summary>
	/// The write runs synchronously. Cancellation is checked only before the write starts, and the
	/// returned task is already complete.
	/// </summary>
	public Task WriteResultTableAsync(IResultTable table, CancellationToken cancellationToken) {
		cancellationToken.ThrowIfCancellationRequested();
		writer.WriteTable(table);
		return Task.CompletedTask;
	}

	public void PrepareForResults(Stream stream) {
		writer.SetOutputStream(stream);
	}

	public void CompleteResults() {
		writer.FinalizeOutput();
	}

	public void Dispose() {
		writer.Dispose();
	}

	private readonly ResultColumnCsvWriter writer;
}

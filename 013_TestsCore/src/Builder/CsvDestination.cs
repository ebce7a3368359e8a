/*
 * Adapts a stream to the destination interface by writing result tables as CSV through a
 * TestCsvWriter. The stream is fixed at construction, but the writer only exists once
 * PrepareForResults receives the column metadata, so that call must come before any write,
 * complete or finalize call. CompleteResults and FinalizePart both just finalize the writer's
 * output. Dispose releases the writer and clears it, so RowsCount reads zero afterward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Connections;
using Wellano.Extractors.Common;


namespace Tests.Core.Builder
{
    internal class CsvDestination : IDestination
    {
        private TestCsvWriter csvWriter;
        private readonly Stream stream;
        public int RowsCount => csvWriter?.RowsCount ?? 0;

        public CsvDestination(Stream outputStream)
        {
            stream = outputStream ?? throw new ArgumentNullException("outputStream");
        }

        public void PrepareForResults(IList<ResultColumn> columnMetadata)
        {
            if (columnMetadata == null)
            {
                throw new ArgumentNullException("columnMetadata");
            }
            csvWriter = new TestCsvWriter(columnMetadata, stream);
        }

        /// <summary>
        /// Runs synchronously and returns an already completed task; cancellation is checked only
        /// once, before the table is written.
        /// </summary>
        public Task WriteResultTableAsync(IResultTable table, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            csvWriter.WriteTable(table);
            return Task.CompletedTask;
        }

        public void CompleteResults(bool successful)
        {
            csvWriter.FinalizeOutput();
        }

        public void FinalizePart()
        {
            csvWriter.FinalizeOutput();
        }

        public void WriteResultTable(IResultTable table)
        {
            csvWriter.WriteTable(table);
        }

        public void Dispose()
        {
            if (csvWriter != null)
            {
                csvWriter.Dispose();
                csvWriter = null;
            }
        }
    }
}

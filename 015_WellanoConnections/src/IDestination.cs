/*
 * Sink contract: column metadata goes to PrepareForResults, tables to WriteResultTable, and a
 * success flag to CompleteResults. RowsCount exposes a count. IDestinationColumnMappable reads
 * columns of an existing entity from settings.
 */
using System;
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Connections
{
    public interface IDestination : IDisposable
    {
        int RowsCount { get; }

        void PrepareForResults(IList<ResultColumn> columnMetadata);
        void WriteResultTable(IResultTable table);
        void CompleteResults(bool successful);
    }

    public interface IDestinationColumnMappable
    {
        IList<ResultColumn> GetExistingEntityColumns(DestinationSettingsBase settings);
    }
}

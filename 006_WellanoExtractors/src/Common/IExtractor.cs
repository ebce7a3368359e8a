using System;
using System.Collections.Generic;
using System.Threading;
using ERPConnect;
using Wellano.Extractors.Conversion;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// Runs an extraction, handing each result table to the callback.
    /// </summary>
    public interface IExtractor
    {
        void Run(Action<IResultTable> processResult, ILog logger);

        void Run(Action<IResultTable> processResult, ILog logger, CancellationToken cancellationToken);

        void Finish(bool success, ILog logger);
    }

    /// <summary>
    /// What an extraction reads, as stored with it.
    /// </summary>
    public interface IExtractionDefinition : IJsonSerializable, IDeepCopyable
    {
        string TechnicalName { get; }

        IComplexParameterizableObject Parameterization { get; }

        IEnumerable<ResultColumn> NewResultColumns(ColumnNameConverter columnNameConverter);

        /// <summary>
        /// The names of the SAP objects (tables, functions ...) the extraction reads.
        /// </summary>
        IEnumerable<string> CollectSapObjectNames();
    }

    /// <summary>
    /// An extraction that reads through an RFC connection.
    /// </summary>
    public interface IRfcExtractionDefinition : IExtractionDefinition
    {
        IExtractor NewExtractor(IR3Connection connection);
    }

    /// <summary>
    /// An extraction that reads through an OData connection.
    /// </summary>
    public interface IODataExtractionDefinition : IExtractionDefinition
    {
    }

    /// <summary>
    /// A connection to an OData service.
    /// </summary>
    public interface IODataConnection
    {
    }

    /// <summary>
    /// Stored settings of a source or destination connection.
    /// </summary>
    public interface IConnectionDefinition : IJsonSerializable
    {
        ConnectionType ConnectionType { get; }
    }

    /// <summary>
    /// Opens connections to a source system.
    /// </summary>
    public interface ISourceConnector
    {
        IR3Connection Connect();
    }
}

using System.Security.Principal;
using Wellano.Connections;
using Wellano.ExtractorBase;
using Wellano.Extractors.Bapi;
using Wellano.Extractors.Bapi.InteropTypes;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Secrets;
using Wellano.Rpc.Payload;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Builds the server-side exchanges for connections; each one is bound to the caller's
/// AccessControl, so a new set is made per NewServer call.
/// </summary>
public class ConnectionExchanges : IExchangeFactory
{
    private readonly Connections.IConnectionsMetadata connectionsMetadata;
    private readonly ConnectionPathMappings connectionPathMappings;
    private readonly bool getsPasswords;
    private readonly ILog logger;

    private readonly IRsaCryptoStore rsaCryptoStore;

    /// <param name="getsPasswords">False for test server, which cannot decrypt passwords.</param>
    public ConnectionExchanges(ILog logger, Connections.IConnectionsMetadata connectionsMetadata,
        ConnectionPathMappings connectionPathMappings, IRsaCryptoStore rsaCryptoStore, bool getsPasswords)
    {
        this.logger = logger;
        this.connectionsMetadata = connectionsMetadata;
        this.connectionPathMappings = connectionPathMappings;
        this.rsaCryptoStore = rsaCryptoStore;
        this.getsPasswords = getsPasswords;
    }

    public IEnumerable<IServerExchange> NewServer(AccessControl accessControl)
    {
        // Every exchange below reads and writes through this access-controlled view, never through
        // connectionPathMappings directly.
        var naked = connectionPathMappings.AddAccessControl(accessControl);

        yield return new ReadItem<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange, ConnectionGeneral.Readable
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection, ConnectionGeneral.ToReadable);

        yield return new ReplaceItem<
            ValidPath, ConnectionPersistence, ConnectionPersistence.WritingFormats,
            IServerExchange, ConnectionGeneral.Writable
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, logger,
            x => Privilege.RightToModifyConnection, x => ConnectionGeneral.ToWritable(x, naked.GetConnectionTypes));

        // When getsPasswords is false the secrets cannot be decrypted, so this read has to work
        // without them.
        yield return new ReadItemAndSecrets<
            ValidPath,
            ConnectionPersistence.FileFormatMigrations, ConnectionSecrets,
            IServerExchange, Connection.Readable
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.MigrateGeneral, rsaCryptoStore, getsPasswords, logger,
            x => Privilege.RightToViewConnection,
            (x, y) => x.FileData.ToReadable(naked.GetConnectionType, naked.GetTestByConnectionType));

        yield return new ReplaceItemAndSecrets<
            ValidPath, ConnectionPersistence, ConnectionPersistence.WritingFormats, ConnectionSecrets,
            IServerExchange, Connection.Writable
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.Secrets, rsaCryptoStore, logger,
            x => Privilege.RightToModifyConnection, x => x.FileData.ToWritable(naked.GetConnectionTypesReverse));

        yield return new ReadItem<
            ValidPath, ConnectionPersistence.FileFormatMigrations, IServerExchange, ConnectionDefinition
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection, x => x.FileData.Definition);

        // The last delegate must yield the path the updated connection is stored under; a
        // connection whose path cannot be extracted makes the update throw instead of writing to
        // an unknown location.
        yield return new UpdateItem<
            ValidPath, ConnectionPersistence, ConnectionPersistence.WritingFormats, IServerExchange, ConnectionDefinition
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, logger,
            x => Privilege.RightToModifyConnection,
            (x, y) => x with { Definition = y },
            x =>
            {
                if (!x.FileData.GetConnectionPath.TryGetConnectionPath(out var path))
                {
                    throw new InvalidDataException(
                        $"Connection {x} unable to extract connection path, {x.FileData.GetConnectionPath}");
                }

                return path;
            });

        // Same path rule as the definition update; the confidential part and the secrets are set
        // by separate delegates so that each lands in its own store.
        yield return new UpdateItemAndSecrets<
            ValidPath,
            ConnectionPersistence, ConnectionPersistence.WritingFormats, ConnectionSecrets,
            IServerExchange, ConnectionConfidential
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General, naked.Secrets,
            rsaCryptoStore, logger,
            x => Privilege.RightToModifyConnection,
            (x, y) => x with { Confidential = y }, (x, s) => x with { Secrets = s },
            x =>
            {
                if (!x.FileData.GetConnectionPath.TryGetConnectionPath(out var path))
                {
                    throw new InvalidDataException(
                        $"Connection {x} unable to extract connection path, {x.FileData.GetConnectionPath}");
                }

                return path;
            });

        yield return new DeleteIfPermitted<
            ValidPath, ConnectionPersistence.FileFormatMigrations, IServerExchange
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.ConfigGeneral,
            x => Privilege.RightToModifyConnection, logger, x => naked.Delete(x, logger));

        yield return new TestConnection(
            new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, logger, naked.Persist);

        // Testing an existing connection decrypts its stored secrets, so it asks for the modify
        // right rather than the view right.
        yield return new TestConnection<ConnectionSecrets>(
            new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.Secrets, rsaCryptoStore, logger, naked.Persist,
            x => x.GetPermit(Privilege.RightToModifyConnection));

        yield return new GetList
        (
            naked.SafeFileBasenames, naked.MrByConnectionFileBasename,
            accessControl, naked.Permissions,
            naked.General, naked.MigrateGeneral,
            x => Privilege.RightToViewConnection,
            logger
        );

        yield return new GetListNames
        (
            naked.SafeFileBasenames, naked.MrByConnectionFileBasename,
            accessControl, naked.Permissions,
            naked.General, naked.MigrateGeneral,
            x => Privilege.RightToViewConnection,
            logger
        );

        yield return new GetPermission<
            ValidPath, ConnectionPersistence.FileFormatMigrations, IServerExchange
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.Permissions, naked.MigrateGeneral,
            Privilege.RightToViewConnection, logger);

        // Reading the current permission needs only the view right, while changing it needs the
        // modify right.
        yield return new SetServerPermission<
            ValidPath, ConnectionPersistence.FileFormatMigrations, IServerExchange
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions),
            naked.General, naked.Permissions, naked.MigrateGeneral,
            Privilege.RightToViewConnection, Privilege.RightToModifyConnection,
            logger);

        // One BAPI extraction instance is shared by every refresh call from this server set.
        var bapiFileStreams0 = new BapiFileStreams();
        var bapiExtractor = new Extractors.Bapi.Extractions.BapiExtraction(logger, bapiFileStreams0);

        yield return new RefreshExtractionMetadata<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General, logger,
            Privilege.RightToModifyConnection,
            naked.MigrateGeneral,
            (general) => bapiExtractor.RefreshMetadataAsync(general, CancellationToken.None), x => x is BapiConnection);

        yield return new SearchBapis<
            ValidPath, ConnectionPersistence.FileFormatMigrations, IServerExchange, Bapi.Signature,
            IList<Bapi.Signature>
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection, q => new BapiInfo.SignatureSearch(q.SearchString), res =>
            {
                var ret = new List<Bapi.Signature>();
                // The pattern "is var" always matches, so every search result is copied into the
                // list.
                foreach (var bapiInfo in res)
                {
                    if (new Bapi.Signature(bapiInfo.Name, bapiInfo.ShortText, bapiInfo.Direction)
                        is var b)
                    {
                        ret.Add(b);
                    }
                }

                return ret;
            });

        yield return new RetrieveBapi<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange, Bapi.Signature, BapiInfo, Bapi.Details
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection,
            name => new BapiInfo.SignatureSearch(name.Name),
            (m, b) => (from bapiFileStream in b
                where bapiFileStream.FunctionName == m.Name
                select new Bapi.Details(
                    bapiFileStream.FunctionName,
                    bapiFileStream.ShortTexts.FirstOrDefault(),
                    bapiFileStream.Parameters.Select(p => p.Value.Direction is ParameterDirection.Export
                            ? new Bapi.ExportParameter(p.Value.FieldName, p.Value.ShortText)
                            : new Bapi.Parameter(p.Value.OptionalField,
                                p.Value.FieldName, p.Value.ShortText, TypeInfo(p.Value), p.Value.MaxLengthField))
                        .ToList())).First()
        );

        yield return new SearchTables<
            ValidPath, ConnectionPersistence.FileFormatMigrations, IServerExchange, Table.TableName, IList<Table.TableName>
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection,
            q => new TableInfo.NameSearch(q.SearchString), res =>
            {
                var ret = new List<Table.TableName>();
                foreach (var tableInfo in res)
                {
                    if (new Table.TableName(tableInfo.Name, tableInfo.ShortText) is var t)
                    {
                        ret.Add(t);
                    }
                }

                return ret;
            });

        yield return new RetrieveTable<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange, Table.TableName, TableInfo, Table.Details
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection,
            name => new TableInfo.NameSearch(name.Name),
            (m, b) => b.OrderByDescending(x => x.RowsAdded).Select(t =>
                new Table.Details(
                    t.Name,
                    t.ShortText,
                    t.Parameters.Select(p => p.Value.IsOption
                            ? new Table.Option(p.Value.Kind.ToString(), p.Value.Kind.ToSqlExpression(),
                                p.Value.ShortText)
                            : new Table.Field(p.Value.FieldName, p.Value.ShortText))
                        .OfType<Table.RetrieveDetails>()
                        .ToList()))
            .First());

        yield return new SearchReports<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange, Report.ReportName, IList<Report.ReportName>
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection, x => new ReportInfo.NameSearch(x.SearchString),
            res => (from r in res
                where r.Origin.Kind is ReportOriginKind.Program
                select new Report.ReportName(r.Name, r.Title)).ToList());

        yield return new SearchReports<
            ValidPath, ConnectionPersistence.FileFormatMigrations, IServerExchange, Report.SearchByTCode,
            IList<TCodeInfo.Search.Result>
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection, x => new TCodeInfo.Search(x.TCode),
            res => (from r in res
                select new TCodeInfo.Search.Result(r.TCode, r.ProgramName, r.Title)).ToList());

        yield return new RetrieveReport<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange, Report.ReportName, ReportInfo, Report.RetrieveDetails
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection, x => new ReportInfo.NameSearch(x.Name),
            (m, reports) =>
            {
                // Of the reports matching the name, the one with the most rows is described.
                var query = reports.Where(h => h.Name == m.Name);
                Extractors.Report.Extraction.Report? report = query.OrderByDescending(h => h.Rows).FirstOrDefault();

                return new Report.RetrieveDetails(
                    report.Name,
                    report.Title,
                    [..report.Parameters.Select<Extractors.Report.Extraction.ReportParameter, Report.IParam>(p =>
                    {
                        // Only number-range and simple parameters are mapped; any other parameter
                        // kind throws.
                        return p switch
                        {
                            Extractors.Report.Extraction.NumberRangeParameter param => new Report.RetrieveNumberRangeParam(
                                param.Name,
                                param.Title,
                                param.AbapDataType.Length,
                                param.HasLowerLimit,
                                new Report.ParamBounds(param.BelowLimit, param.LowLimit),
                                param.HasUpperLimit,
                                new Report.ParamBounds(param.HighLimit, param.AboveLimit)
                            ),
                            Extractors.Report.Extraction.SimpleParameter param => new Report.RetrieveSimpleParam(
                                param.Name,
                                param.Title,
                                param.AbapDataType.Length
                            ),
                            _ => throw new InvalidOperationException(),
                        };
                    })]
                );
            });

        yield return new SearchReports<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange, Report.RetrieveByTCodePacket, Report.RetrieveByTCode
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection, x => new ReportInfo.TCodeSearch(x.TCode, x.ReportName),
            (x, reports) =>
            {
                // A report matches only when both its transaction code and its name agree.
                var query = reports.Where(h => h.Origin.ContainsTCode(x.TCode) && h.Name == x.ReportName);

                // Prefers the single ascending display-list field from the highest-row report that
                // has exactly one such output. If none qualifies, it falls back to the first
                // "field:title" output, and to a fixed placeholder text when there are no outputs
                // at all.
                var columns = query
                    .Where(r => r.Outputs.Count(o => o.Location.IsAscDisplayList()) == 1)
                    .OrderByDescending(r => r.Rows)
                    .Select(r =>
                        r.Outputs.Where(o => o.Location.IsAscDisplayList()).Select(c => c.FieldName).First())
                    .FirstOrDefault()
                    ?? query.SelectMany(r => r.Outputs.Select(c => c.FieldName + ":" + c.Title))
                        .DefaultIfEmpty("DataColumn:Page must be smaller than page count").First();

                return new Report.RetrieveByTCode(
                    [..query.Select(r => new Report.RetrieveParamsSet(
                        [..r.Parameters.Select<Extractors.Report.Extraction.ReportParameter, Report.IParam>(p =>
                        {
                            return p switch
                            {
                                Extractors.Report.Extraction.NumberRangeParameter param => new Report.RetrieveNumberRangeParam(
                                    param.Name,
                                    param.Title,
                                    param.AbapDataType.Length,
                                    param.HasLowerLimit,
                                    new Report.ParamBounds(param.BelowLimit, param.LowLimit),
                                    param.HasUpperLimit,
                                    new Report.ParamBounds(param.HighLimit, param.AboveLimit)
                                ),
                                Extractors.Report.Extraction.SimpleParameter param => new Report.RetrieveSimpleParam(
                                    param.Name,
                                    param.Title,
                                    param.AbapDataType.Length
                                ),
                                _ => throw new InvalidOperationException(),
                            };
                        })],
                        r.Variants.Select(v => v.VariantName).ToList()
                    ))],
                    columns);
            });

        yield return new GetReportColumns<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange, Report.FieldName, string
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
            naked.MigrateGeneral, logger,
            x => Privilege.RightToViewConnection,
            x => new ReportInfo.FieldInfo(x.ProgramName),
            (x, reports) =>
                reports.SelectMany(y => y.Outputs.Select(z => z.FieldName + ":" + z.Title)
                    .DefaultIfEmpty("DataColumn:Page must be smaller than page count")));

        yield return new StartTransaction<
            ValidPath, ConnectionPersistence.FileFormatMigrations,
            IServerExchange
        >(new AuthenticatedNameServer<ValidPath>(accessControl, naked.Permissions), naked.General,
                naked.MigrateGeneral, logger,
                x => Privilege.RightToViewConnection,
                ConnectionPersistence.StartPacket);
    }

    public readonly struct Names
    {
        public const string
            CreateGeneral = "create-connection",
            GetList = "get-connection-list",
            Delete = "delete-connection",
            GetNames = "get-connection-names",
            GetGeneral = "get-connection-general",
            SetGeneral = "set-connection-general",
            CreateConnectionDefinition =
                "create-connection-definition",
            GetConnectionDefinition = "get-connection-definition",
            SetConnectionDefinition = "set-connection-definition";

        public const string
            GetSecrets = "get-connection-secrets",
            SetSecrets = "set-connection-secrets",
            DeleteSecrets = "delete-connection-secrets";

        public const string
            Test = "test-connection",
            TestExisting = "test-existing-connection";

        public const string
            GetPermission = "get-connection-permission",
            SetPermission = "set-connection-permission";

        public const string GetTableFunctionModules = "get-table-function-modules";

        public const string
            RefreshExtractionMetadata = "refresh-extraction-metadata",
            SearchBapis = "search-bapis",
            RetrieveBapi = "retrieve-bapi";

        public const string
            SearchTables = "search-tables",
            RetrieveTable = "retrieve-table";

        public const string
            SearchReports = "search-reports",
            SearchReportsTCode = "search-reports-tcode",
            RetrieveReport = "retrieve-report",
            RetrieveReportTCode = "retrieve-report-tcode",
            GetReportColumns = "get-report-columns";

        public const string StartTransaction = "start-transaction";
    }
}

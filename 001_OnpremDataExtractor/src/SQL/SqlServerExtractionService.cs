/*
 * Copies one SQL Server table per call into semicolon-separated CSV blobs, optionally limited to
 * rows that are new since the previous run. ExtractSingleTableAsync first reads the current high
 * mark, which is either the maximum of a watermark column or the change tracking version. It then
 * asks the discovery client which requested columns exist, builds the select through GetQuery,
 * streams the rows into a memory buffer, and uploads a blob each time the buffered text passes the
 * size limit, plus a final one. Incremental state lives in a JSON file per connection and
 * extraction name. CheckLoadHistory reads it before the query, and UpdateExtractionHistory
 * rewrites it only after every batch is uploaded. PrepareExtractionAsync must run first, since it
 * sets up the blob container that the uploads use.
 */
using Azure.Storage.Blobs;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OnpremDataExtractor.DataUpload;
using OnpremDataExtractor.Dto;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor.SQL
{
    /// <summary>
    /// Implements the ExtractionService hooks for a SQL Server connection; Connection and Logger,
    /// used throughout, are not declared in this class and come from ExtractionService.
    /// </summary>
    public class SqlServerExtractionService : ExtractionService
    {
        private readonly ISqlServerTableDiscoveryClient _tableDiscoveryClient;
        private readonly IBlobAccessor _blobAccessor;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _config;

        private readonly CsvConfiguration _csvConfig;

        private readonly String _extractionHistoryPath;
        /// <summary>
        /// Compared with the sum of UTF-8 byte counts of the field texts written to the current
        /// batch, so delimiters, quotes and line breaks are not counted and a blob ends up somewhat
        /// larger than this figure before it is cut.
        /// </summary>
        private readonly long _batchFileSizeLimit = 262144000;

        public SqlServerExtractionService(ISqlServerTableDiscoveryClient tableDiscoveryClient, IBlobAccessor blobAccessor, Microsoft.Extensions.Configuration.IConfiguration config) 
        { 
            _tableDiscoveryClient = tableDiscoveryClient;
            _blobAccessor = blobAccessor;
            _config = config;
            // Every CSV blob gets a header row and ';' between fields; row values reach the writer
            // already converted to strings, so the invariant culture here governs only CsvHelper's
            // own formatting.
            _csvConfig = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = true,
                Delimiter = ";"
            };
            var rootpath = Path.GetDirectoryName(AppContext.BaseDirectory);
            // Incremental history files go under the configured ExtractionHistoryPath, or an
            // ExtractionHistory folder beside the application binaries when that key is absent.
            this._extractionHistoryPath = config["ExtractionHistoryPath"] ?? Path.Combine(rootpath, "ExtractionHistory");
        }
        
        /// <summary>
        /// Opens the connection synchronously only to see whether it succeeds; an SqlException is
        /// logged and reported as false, while any other exception propagates to the caller.
        /// </summary>
        public async Task<bool> TestConnectionAsync()
        {
            using (var connection = new SqlConnection(Connection.ConnectionString))
            {
                try
                {
                    connection.Open();
                    return true;
                }
                catch (SqlException e)
                {
                    Logger.LogError("Error when testing connection to database: " + e.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Registering or updating a connection only verifies that it can be opened; nothing is
        /// stored here.
        /// </summary>
        public async override Task<bool> RegisterOrUpdateConnectionAsync()
        {
            return await TestConnectionAsync();
        }

        /// <summary>
        /// Only the bare table name is passed on, so the schema and the column lists that the
        /// discovery client also read are dropped here. A null or empty list gives an empty result
        /// with count 0.
        /// </summary>
        public async override Task<ConnectionTablesDto> GetTableMetadataAsync()
        {
            SqlServerConnectionConfig sqlServerConfig = SqlServerExtractionHelper.GetSqlServerConnectionConfig(Connection);
            List<SqlServerTableDiscoveryClient.SqlServerTable> tables = await _tableDiscoveryClient.GetTableList(sqlServerConfig);
            if (tables != null && tables.Count > 0)
            {
                return new ConnectionTablesDto(tables.Select(t => new ConnectionTableDto(t.TableName, null, null, null)), tables.Count);
            }
            return new ConnectionTablesDto(Enumerable.Empty<ConnectionTableDto>(), 0);
        }

        /// <summary>
        /// Throws InvalidOperationException when the database cannot be reached, before the blob
        /// container is touched.
        /// </summary>
        protected async override Task PrepareExtractionAsync(ExtractionJobDto extraction, Uri azureBlobUri)
        {

            if(! await TestConnectionAsync())
            {
                throw new InvalidOperationException("Error when trying to connect to SQL server database in connection " + Connection.Name);
            }

            // Must happen before any table is extracted, because ExtractSingleTableAsync uploads
            // through blob clients taken from this container.
            _blobAccessor.InitContainerClient(azureBlobUri);
        }

        protected async override Task AfterExtractionTaskAsync(CancellationToken cancellationToken)
        {
            // Nothing
        }
        /// <summary>
        /// Returns Success with the row count, or Failure with a message for any exception; nothing
        /// is thrown to the caller. The history file is written only at the end of the try block,
        /// so a failed run leaves the stored watermark or version untouched and the next run covers
        /// the same range again.
        /// </summary>
        protected async override Task<TableExtractionResult> ExtractSingleTableAsync(
            ExtractionJobDto extraction,
            ExtractionTable extractionTable,
            DateTime extractionTimestamp,
            Uri azureBlobUri,
            DateTime startTime,
            DateTime endTime)
        {
            Logger.LogInformation("Start processing table " + extractionTable.SourceName);

            SqlServerConnectionConfig connectionConfig = SqlServerExtractionHelper.GetSqlServerConnectionConfig(Connection);

            // Get the extraction config for this table
            SqlServerExtractionConfig extractionConfig = SqlServerExtractionHelper.GetSqlServerExtraction(
                extractionTable, extractionTimestamp, startTime, endTime, azureBlobUri, extraction.ExtractionParameters?.IsIncremental == true);

            // Check incremental loading history
            SqlServerExtractionHistory history = new SqlServerExtractionHistory();
            // Without incremental loading the history stays empty, so GetQuery falls through to
            // the full select.
            if (extractionConfig.IncrementalLoad)
            {
                history = CheckLoadHistory(extractionConfig);
            }

            try
            {
                using (var conn = new SqlConnection(connectionConfig.ConnectionString))
                {
                    await conn.OpenAsync();

                    // First throws on an empty table list; that exception lands in the catch below
                    // and becomes a Failure result.
                    var table = extractionConfig.Tables.First(); // Only one table per extraction

                    // Get max value of incrementing key if incremental load
                    String maxWatermark = "";
                    String ctVersion = "";
                    if (extractionConfig.IncrementalLoad)
                    {
                        if (table.IncrementalLoadType == IncrementalLoadType.Watermark)
                        {
                            // The maximum is read before the data query, so the upper bound placed
                            // in the range query and the value saved as the new history are the
                            // same; rows that reach higher values during the extraction fall
                            // outside that bound and are left for the next run.
                            SqlCommand maxValueCommand = new SqlCommand("select max(" + table.Watermark + ") from " + table.Name, conn);
                            Logger.LogInformation("Reading max value from table " + table.Name + ", query is " + maxValueCommand.CommandText);
                            using (SqlDataReader maxValueReader = await maxValueCommand.ExecuteReaderAsync())
                            {
                                maxValueReader.Read();
                                // A NULL maximum, such as from an empty table, is stored as an
                                // empty string; invariant-culture conversion keeps numbers and
                                // dates in the same text form whatever the machine's culture.
                                maxWatermark = await maxValueReader.IsDBNullAsync(0) ? "" : Convert.ToString(maxValueReader.GetValue(0), System.Globalization.CultureInfo.InvariantCulture);
                                Logger.LogInformation("max value of watermark for table " + table.Name + " is " + maxWatermark);
                            }
                        }
                        else if (table.IncrementalLoadType == IncrementalLoadType.ChangeTracking)
                        {
                            SqlCommand ctVersionCommand = new SqlCommand("select CHANGE_TRACKING_CURRENT_VERSION();", conn);
                            Logger.LogInformation("Reading change tracking version");
                            using (SqlDataReader maxValueReader = await ctVersionCommand.ExecuteReaderAsync())
                            {
                                maxValueReader.Read();
                                // The version recorded here becomes the starting point handed to
                                // CHANGETABLE on the next run.
                                ctVersion = await maxValueReader.IsDBNullAsync(0) ? "" : Convert.ToString(maxValueReader.GetValue(0), System.Globalization.CultureInfo.InvariantCulture);
                                Logger.LogInformation("Change tracking version for table " + table.Name + " is " + ctVersion);
                            }
                        }
                    }

                    // Read table data
                    Logger.LogInformation("Reading table " + table.Name);
                    // Returns uppercase column names mapped to qualified select expressions, with
                    // date columns converted to text; requested fields that exist in none of the
                    // checked tables are left out.
                    Dictionary<String, String> validatedFields = await _tableDiscoveryClient.CheckInvalidColumns(table, connectionConfig);
                    // Fields now holds select expressions, and the keys become the CSV header;
                    // Keys and Values of one dictionary enumerate in matching order, so each
                    // header name lines up with its column.
                    table.Fields = validatedFields.Values.ToList();
                    List<String> fieldNames = validatedFields.Keys.ToList();

                    String query = GetQuery(table, history, maxWatermark, ctVersion);
                    Logger.LogInformation("Query:");
                    Logger.LogInformation(query);
                    SqlCommand selectCommand = new SqlCommand(query, conn);
                    // SequentialAccess requires columns to be read in increasing order, which the
                    // row loop below does; the reader is not in a using block and is closed
                    // explicitly after the uploads.
                    SqlDataReader selectReader = await selectCommand.ExecuteReaderAsync(CommandBehavior.SequentialAccess);
                    // Without a field list the query selects every column: the header takes their names.
                    if (fieldNames.Count == 0) fieldNames = Enumerable.Range(0, selectReader.FieldCount).Select(selectReader.GetName).ToList();
                    Logger.LogInformation("Writing data");
                    
                    // Read data and write to CSV in blob storage
                    long currentSize = 0;
                    // batchNumber supplies each blob's suffix sql0, sql1 and so on; rowCount spans
                    // all batches of the table.
                    int batchNumber = 0;
                    int rowCount = 0;
                    using (var batchOutput = new MemoryStream())
                    {
                        using (var writer = new StreamWriter(batchOutput))
                        {
                            using (var csvWriter = new CsvWriter(writer, _csvConfig))
                            {
                                String BlobPath = "";
                                while (selectReader.Read())
                                {
                                    // Write headers when we are at the start of the batch
                                    if (currentSize == 0)
                                    {
                                        // currentSize is zero only at the start of a batch, so
                                        // each blob gets its own header row and can be read on its
                                        // own.
                                        foreach (var f in fieldNames)
                                        {
                                            csvWriter.WriteField(f);
                                            currentSize += Encoding.UTF8.GetByteCount(f);
                                        }
                                        csvWriter.NextRecord();
                                    }

                                    // Write a row
                                    for (var i = 0; i < selectReader.FieldCount; i++)
                                    {
                                        // Each value becomes text through its own ToString, and
                                        // DBNull gives an empty string; date columns already
                                        // arrive as yyyymmdd text from the CONVERT style 112 built
                                        // by the discovery client.
                                        string s = selectReader[i].ToString();
                                        csvWriter.WriteField(s);
                                        currentSize += Encoding.UTF8.GetByteCount(s);
                                    }
                                    csvWriter.NextRecord();
                                    rowCount++;
                                    
                                    // Write batch to blob if 250 MB reached
                                    if (currentSize >= _batchFileSizeLimit)
                                    {
                                        // The StreamWriter is flushed into the memory stream, and
                                        // the stream is rewound so that Upload reads the batch
                                        // from its start.
                                        writer.Flush();
                                        batchOutput.Position = 0;

                                        // Example: with DestinationName null, Name Orders, month 3
                                        // and day 5, this gives
                                        // Orders/year=<year>/month=03/day=05/Orders_sql0_<timestamp>.csv.
                                        // Every batch of one run shares the timestamp and differs
                                        // only in the batch number.
                                        BlobPath = $"{table.DestinationName ?? table.Name}/year={extractionTimestamp.Year}/month={extractionTimestamp.Month:D2}/day={extractionTimestamp.Day:D2}/{table.Name}_sql{batchNumber}_{extractionTimestamp.ToString("yyyyMMddTHHmmss")}.csv";

                                        _blobAccessor.GetBlobClient(BlobPath).Upload(batchOutput);
                                        Logger.LogInformation($"Uploaded batch number {batchNumber} to blob");
                                        batchNumber++;
                                        // Truncating the buffer and zeroing currentSize start the
                                        // next batch, whose first row triggers a fresh header.
                                        batchOutput.SetLength(0);
                                        currentSize = 0;
                                    }
                                }

                                // An empty result still produces a blob holding only the header,
                                // so each successful extraction leaves at least one file.
                                if (rowCount == 0)
                                {
                                    // Write headers
                                    foreach (var f in fieldNames)
                                    {
                                        csvWriter.WriteField(f);
                                        currentSize += Encoding.UTF8.GetByteCount(f);
                                    }
                                    csvWriter.NextRecord();
                                }

                                // There's still some amount to flush, or there were no rows - upload the final csv
                                if (batchOutput.Position > 0 || currentSize > 0 || rowCount == 0)
                                {
                                    // Uploads whatever remains after the last full batch; when the
                                    // final row exactly closed a batch, currentSize is zero and no
                                    // further blob is written.
                                    writer.Flush();
                                    batchOutput.Position = 0;

                                    BlobPath = $"{table.DestinationName ?? table.Name}/year={extractionTimestamp.Year}/month={extractionTimestamp.Month:D2}/day={extractionTimestamp.Day:D2}/{table.Name}_sql{batchNumber}_{extractionTimestamp.ToString("yyyyMMddTHHmmss")}.csv";

                                    _blobAccessor.GetBlobClient(BlobPath).Upload(batchOutput);
                                    Logger.LogInformation($"Uploaded batch number {batchNumber} to blob");
                                }
                                Logger.LogInformation($"Uploaded {rowCount} rows to blob from table {table.Name}");
                            }
                        }
                    }
                    await selectReader.CloseAsync();


                    // Update history
                    if (extractionConfig.IncrementalLoad)
                    {
                        // The high mark read before the query becomes the lower bound for the next
                        // run.
                        switch (table.IncrementalLoadType)
                        {
                            case IncrementalLoadType.Watermark:
                                history.TableWatermarks[table.Name] = maxWatermark;
                                break;
                            case IncrementalLoadType.ChangeTracking:
                                history.TableChangeTrackingVersion[table.Name] = ctVersion;
                                break;
                        }
                        // Rewrites the whole history object loaded earlier, so entries for other
                        // tables in the same file are kept.
                        UpdateExtractionHistory(history, extractionConfig.ExtractionName);
                    }
                    Logger.LogInformation($"Successfully extracted table {table.Name}, uploaded {rowCount} rows");
                    return TableExtractionResult.Success(rowCount);
                }
            }
            catch (Exception e)
            {
                var message = "Error while extracting data from SQL database table " + extractionTable.SourceName + ": " + e.Message;
                Logger.LogError(message);
                return TableExtractionResult.Failure(message);
            }
        }

        /// <summary>
        /// Chooses one of three query shapes. A watermark table with a stored value gets a
        /// half-open range: stored 100 and max 250 on a Numerical key give where key &gt; 100 and
        /// key &lt;= 250, while other watermark types wrap both bounds in single quotes. A change
        /// tracking table with a stored version other than "0" is joined to CHANGETABLE from that
        /// version. Anything else is a full select with the table's Join and Where text appended.
        /// </summary>
        private String GetQuery(SqlTable table, SqlServerExtractionHistory history, String maxWatermark, String ctVersion)
        {
            // Fields is empty when no columns were requested or none of them were found, and then
            // every column is selected.
            String fields = table.Fields.Count > 0 ?
                string.Join(", ", table.Fields.Select(x => x ?? "")) : "*";

            if (table.IncrementalLoadType == IncrementalLoadType.Watermark)
            {
                if (history.TableWatermarks != null && history.TableWatermarks.ContainsKey(table.Name))
                {
                    // IncrementalLoad and there's a hit in the history
                    return $"select {fields} from {table.Name} where {table.Watermark} > {(table.WatermarkType == WatermarkType.Numerical ? history.TableWatermarks[table.Name] : "'" + history.TableWatermarks[table.Name] + "'")}" +
                        $" and {table.Watermark} <= {(table.WatermarkType == WatermarkType.Numerical ? maxWatermark : "'" + maxWatermark + "'")};";
                }
            }
            else if (table.IncrementalLoadType == IncrementalLoadType.ChangeTracking)
            {
                // "0" is the value CheckLoadHistory writes on a first run, so the first change
                // tracking extraction reads the whole table and only later runs read changes.
                if (history.TableChangeTrackingVersion[table.Name] != "0")
                {
                    String fieldsCT = table.Fields.Count > 0 ? 
                        string.Join(", ", table.Fields.Select(x => "t.[" + x + "]")) : "t.*";
                    // With the RIGHT OUTER JOIN, change rows whose source row no longer exists
                    // still come back, with all selected table columns empty.
                    return $"select {fieldsCT} from {table.Name} as t " +
                        $"RIGHT OUTER JOIN CHANGETABLE(CHANGES {table.Name}, {history.TableChangeTrackingVersion[table.Name]}) " +
                        $"AS CT ON t.[{table.PrimaryKey}] = CT.[{table.PrimaryKey}];";
                }
            }
            // Join and Where are appended verbatim after a newline, so they must carry their own
            // keywords and spacing.
            return $"select {fields} from {table.Name}\n{table.Join}{table.Where};";
        }

        /// <summary>
        /// An existing file is loaded as is. Otherwise a starting record is built from the
        /// configuration, with WatermarkMinValue for watermark tables and "0" for change tracking
        /// tables, and saved at once, so a first watermark run already uses the range query
        /// starting from that minimum.
        /// </summary>
        private SqlServerExtractionHistory CheckLoadHistory(SqlServerExtractionConfig config)
        {
            SqlServerExtractionHistory history = new SqlServerExtractionHistory();
            
            // If the IncrementalLoadingType is not "None"
            // Check if there's history for this extraction in the json file
            String historyDataFilePath = HistoryFilePath(config.ExtractionName);
            if (File.Exists(historyDataFilePath))
            {
                history = JsonConvert.DeserializeObject<SqlServerExtractionHistory>(File.ReadAllText(historyDataFilePath));

            }
            else
            {
                // Create the json record for this extraction
                Dictionary<String, String> tableWatermarks = new Dictionary<String, String>();
                Dictionary<String, String> tableCTVersions = new Dictionary<String, String>();
                foreach (var table in config.Tables)
                {
                    if (table.IncrementalLoadType == IncrementalLoadType.Watermark)
                    {
                        tableWatermarks.Add(table.Name, table.WatermarkMinValue);
                    }
                    else if (table.IncrementalLoadType == IncrementalLoadType.ChangeTracking)
                    {
                        tableCTVersions.Add(table.Name, "0");
                    }
                }
                history = new SqlServerExtractionHistory()
                {
                    TableWatermarks = tableWatermarks,
                    TableChangeTrackingVersion = tableCTVersions
                };
                var json = JsonConvert.SerializeObject(history);
                File.WriteAllText(historyDataFilePath, json); 
            }

            return history;
        }

        /// <summary>One history file per connection and table, in the history folder.</summary>
        private String HistoryFilePath(String extractionName)
        {
            // Creating the folder on every lookup means neither the first read nor the first write
            // fails on a missing directory.
            Directory.CreateDirectory(this._extractionHistoryPath);
            return Path.Combine(this._extractionHistoryPath, $"{Connection.Id}-{extractionName}-record.json");
        }

        /// <summary>
        /// Overwrites this extraction's file with the full serialized history.
        /// </summary>
        private void UpdateExtractionHistory(SqlServerExtractionHistory history, String extractionName)
        {
            String historyDataFilePath = HistoryFilePath(extractionName);
            var json = JsonConvert.SerializeObject(history);
            File.WriteAllText(historyDataFilePath, json);
        }
    }


}

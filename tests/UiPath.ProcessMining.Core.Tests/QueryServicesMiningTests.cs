/*
 * Reads the process model from a PMT_PROCESS_META_DATA table in an attached SQLite database named
 * s, through the real QueryExecutor with the Snowflake transformer. The test then nulls the data
 * and duplicates the type to check the errors.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Semver;
using UiPath.ProcessMining.Contracts.Pmt.Tables.ProcessMetadata;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.Mining;

namespace UiPath.ProcessMining.Core.Tests;

/// <summary>
/// The process model and layouts read from the metadata table of an app's warehouse schema.
/// </summary>
public class QueryServicesMiningTests
{
    [Fact]
    public async Task ReadsTheModelAndReportsUnreadableOrRepeatedDocuments()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        // Only the PROCESS_MODEL row holds a model; the OTHER row holds a JSON null.
        await connection.ExecuteAsync("ATTACH DATABASE ':memory:' AS s; CREATE TABLE s.PMT_PROCESS_META_DATA (TYPE TEXT, DATA TEXT);"
            + "INSERT INTO s.PMT_PROCESS_META_DATA VALUES ('PROCESS_MODEL', '{\"nodes\":[\"a\"]}'), ('OTHER', 'null')");
        var service = new MiningQueryService(new QueryExecutor(new QueryExecutorTests.Warehouse("s"),
            new QueryExecutorTests.Pool(connection), new DataQueryCompiler(new SnowflakeTransformerService())), NullLogger<MiningQueryService>.Instance);
        var version = new IngestionVersionSet(new SemVersion(5, 0), []);

        var model = await service.GetProcessModelAsync(version, default);
        // Every row's DATA becomes a JSON null, so the model can no longer be read, and a
        // NotFoundException carrying ProcessModelCorrupted is expected.
        await connection.ExecuteAsync("UPDATE s.PMT_PROCESS_META_DATA SET DATA = 'null'");
        var corrupted = await Assert.ThrowsAsync<NotFoundException>(() => service.GetProcessModelAsync(version, default));
        // Both rows now have type PROCESS_MODEL, and reading a layout of that type throws
        // InvalidOperationException.
        await connection.ExecuteAsync("UPDATE s.PMT_PROCESS_META_DATA SET TYPE = 'PROCESS_MODEL'");

        await Assert.ThrowsAsync<InvalidOperationException>(() => service.GetGlobalLayoutAsync(version, MetadataType.PROCESS_MODEL, default));
        // The model was read before the changes, so its content is checked only now.
        Assert.Equal("a", model.Content["nodes"]![0]!.ToString());
        Assert.Equal(ErrorMessageKeys.ProcessModelCorrupted, corrupted.ErrorMessageKey);
    }
}

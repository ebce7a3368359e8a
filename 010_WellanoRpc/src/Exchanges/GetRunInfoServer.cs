/*
 * Streams a stored log file to an RPC writer once two payload values have been parsed. The parsers
 * returned by GetPayloadParsers store the item path and the log path in mutable fields, so those
 * parsers must run before WriteToOutputAsync. That method checks read privilege for the item, maps
 * the item to its log directory, resolves the log name to a file with the configured extension,
 * and writes that file in chunks.
 */
using Wellano.Io;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.Rpc.Payload;
using Wellano.Server.Common;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// Get the specified log for an extraction.
/// </summary>
public sealed class GetRunInfoServer : IServerExchange
{
    readonly PayloadParser itemNameParser;
    /// <summary>
    /// Stays null until the item-name parser's callback runs.
    /// </summary>
    ValidPath itemName;
    readonly IDirectoryPathMapping extractionLogDirsPathMapping;
    ValidLogPath logName;
    readonly PayloadParser logNameParser;
    readonly string fileExtension;
    readonly string exchangeName;
    readonly AccessControl accessControl;
    readonly INamedStore<ValidPath, Permission> extractionPermissionStore;

    public GetRunInfoServer(string exchangeName, IDirectoryPathMapping extractionLogDirsPathMapping, string fileExtension,
        AccessControl accessControl, INamedStore<ValidPath, Permission> extractionPermissionStore)
    {
        this.exchangeName = exchangeName;
        this.accessControl = accessControl;
        this.extractionPermissionStore = extractionPermissionStore;
        this.fileExtension = fileExtension;
        // The parser callback writes into the itemName field instead of returning a value.
        this.itemNameParser = new PayloadParserPath<ValidPath>(path => itemName = path);
        this.extractionLogDirsPathMapping = extractionLogDirsPathMapping;
        this.logNameParser = new PayloadParserPath<ValidLogPath>(name => logName = name);
    }

    public Privilege RequiredPrivilege() => Privilege.Read;


    public string ExchangeName() => exchangeName;


    public IEnumerable<PayloadParser> GetPayloadParsers()
    {
        yield return itemNameParser;
        yield return logNameParser;
    }

    public async Task WriteToOutputAsync<TIo>(RpcUnitWriter<TIo> writer, CancellationToken cancellationToken)
        where TIo : IWrite
    {
        // Guards against calling WriteToOutputAsync before the item-name parser has produced a
        // value.
        if (null == this.itemName)
        {
            throw new InvalidOperationException("Item name was null.");
        }

        // Runs before any path is resolved, so a failed check writes nothing to the output.
        await this.accessControl.AssertServerAndItemPrivilegeAsync(this.RequiredPrivilege(), this.itemName,
            this.extractionPermissionStore, cancellationToken);

        var file = this.extractionLogDirsPathMapping.ToPath(this.itemName);
        var timestampPathMapping = new TimestampFilePathMapping(file, this.fileExtension);
        // A missing log name throws an InvalidOperationException with no message.
        var outputFile = timestampPathMapping.ToPath(this.logName
            ?? throw new InvalidOperationException());
        // The file is sent chunk by chunk rather than read into memory first.
        await writer.WriteUnitChunkedAsync(outputFile.TryGetChunksFromPathAsync(cancellationToken).AsChunksAsync(cancellationToken), cancellationToken);
    }
}

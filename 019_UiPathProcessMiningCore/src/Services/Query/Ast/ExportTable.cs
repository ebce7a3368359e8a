/*
 * Represents a statement that unloads a select's result into one CSV file on a Snowflake external
 * stage. It rewrites its three children with the same bottom-up visitor pattern as the other
 * syntax nodes.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record ExportTable(
    FileNameFragment FilePath,
    SnowflakeStageName DestinationName,
    ISelect Select
    ) : Node, IStatement
{
    public sealed override SqlFragment ToSql()
    {
        // The target path is @external_stages.<DestinationName>/<FilePath>. SINGLE=TRUE writes one
        // file instead of parts, OVERWRITE replaces an existing file, and HEADER adds column
        // names. MAX_FILE_SIZE is 5 GiB in bytes (5 × 1024³).
        return $"""
                    COPY INTO @external_stages.{DestinationName}/{FilePath}
                    FROM ({Select})
                    FILE_FORMAT=(TYPE=CSV COMPRESSION=NONE NULL_IF = ('') FIELD_OPTIONALLY_ENCLOSED_BY = '"' SKIP_BYTE_ORDER_MARK = FALSE ENCODING = 'UTF8')
                    MAX_FILE_SIZE=5368709120
                    SINGLE=TRUE OVERWRITE=TRUE HEADER=TRUE;
                """;
    }

    public override INode HandleNode(Func<INode, INode> vf)
    {
        // Children are visited in the order file path, stage name, select. A new ExportTable is
        // built only if one of them compares unequal by its != operator, and vf then runs on the
        // result.
        var changed = false;
        var filePath = FilePath;
        if (FilePath is {} filePathNode)
        {
            filePath = (FileNameFragment)filePathNode.HandleNode(vf);
            changed = changed || filePath != FilePath;
        }
        var destinationName = DestinationName;
        if (DestinationName is {} destinationNameNode)
        {
            destinationName = (SnowflakeStageName)destinationNameNode.HandleNode(vf);
            changed = changed || destinationName != DestinationName;
        }
        var select = Select;
        if (Select is {} selectNode)
        {
            select = (ISelect)selectNode.HandleNode(vf);
            changed = changed || select != Select;
        }
        return vf(changed ? new ExportTable(filePath, destinationName, select) : this);
    }
}

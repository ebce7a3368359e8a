/*
 * Maps stored column data types to query AST data type nodes, building a new node on each call.
 */
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries;

public static class ColumnDataTypeExtensions
{
    /// <summary>
    /// Unknown and LegacyIngestion fall back to the numeric node; any other unlisted value makes
    /// the switch expression throw.
    /// </summary>
    public static INodeDataType ToAst(this ColumnDataType self) =>
        self switch
        {
            ColumnDataType.Boolean => new DataTypeBoolean(),
            ColumnDataType.Text => new DataTypeText(),
            ColumnDataType.TimestampNtz => new DataTypeTimestamp(),
            ColumnDataType.Date => new DataTypeDate(),
            ColumnDataType.Float => new DataTypeFloat(),
            ColumnDataType.Number => new DataTypeNumeric(),
            ColumnDataType.Unknown or ColumnDataType.LegacyIngestion => new DataTypeNumeric(),
        };
}

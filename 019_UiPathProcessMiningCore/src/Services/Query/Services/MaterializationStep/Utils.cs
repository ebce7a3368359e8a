/*
 * Shared naming and rewriting helpers for materialization. They build field ids and SQL
 * identifiers from table and column names, keep names within SQL Server's 128-character identifier
 * limit, and turn parameterized query trees into trees with inline constants. Names are sanitized
 * by replacing every character outside ASCII letters and digits with an underscore. Several
 * helpers append a dash-free GUID of 32 hex characters for uniqueness.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Apps.Optimizations;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Ast.Transform;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public static partial class Utils
{
    /// <summary>
    /// Every call yields a new id because of the random GUID. For example, table "Cases A" and
    /// column "id-1" give F__Cases_A__id_1__ followed by 32 hex digits.
    /// </summary>
    public static FieldId GenerateAppJsonFieldId(this string tableName, ColumnId columnName)
    {
        string replacedTableName = ReplaceSpecialCharacters(tableName);
        string replacedColumnName = ReplaceSpecialCharacters(columnName.Value);
        string guidSuffix = Guid.NewGuid().ToString().Replace("-", string.Empty);

        return new FieldId($"F__{replacedTableName}__{replacedColumnName}__{guidSuffix}");
    }

    /// <summary>
    /// Deterministic and without a GUID: the same inputs always give the same id. Inputs that
    /// differ only in special characters, such as "a b" and "a-b", produce the same id.
    /// </summary>
    public static FieldId GenerateInternalFieldId(string tableName, ColumnId columnName)
    {
        string replacedTableName = ReplaceSpecialCharacters(tableName);
        string replacedColumnName = ReplaceSpecialCharacters(columnName.Value);

        return new FieldId($"__{replacedTableName}__{replacedColumnName}");
    }

    /// <summary>
    /// A name that already has the QM prefix is returned as is, so applying this twice never
    /// double-prefixes. Otherwise the step name and the entity name are joined with an underscore
    /// and then prefixed.
    /// </summary>
    public static string QmInternalName(string stepName, string entityName)
    {
        if (QueryConstants.IsQmPrefixed(entityName))
        {
            return entityName;
        }


        return QueryConstants.QmPrefixed(stepName + "_" + entityName);
    }

    public static string LimitedLengthColumnName(string tableId, string columnName, Guid uuid)
    {
        // The budget is 128 minus the prefix the materialized join adds for this table. Example: a
        // 20-character prefix with a 120-character column exceeds 128, so the column is cut to 128
        // − 20 − 34 = 74 characters and followed by "__" and the 32 hex digits of uuid. The same
        // uuid always gives the same result.
        int requiredLengthForMaterializedField = MaterializedJoinTable.MaterializedFieldPrefix(tableId).Length;

        if (requiredLengthForMaterializedField + columnName.Length <= 128)
        {
            return new string(columnName.AsSpan());
        }

        string guidSuffix = "__" + uuid.ToString().Replace("-", string.Empty);
        string truncatedColumnName = columnName[..(128 - requiredLengthForMaterializedField - guidSuffix.Length)];
        return new string((truncatedColumnName + guidSuffix).AsSpan()); // Truncate column name to a maximum length of 128 characters for SQL Server
    }

    public static string GenerateIdentifier(string name)
    {
        // A name of up to 128 characters is returned unchanged and the generated GUID is
        // discarded. A longer name keeps its first 96 characters and gets 32 hex digits appended,
        // for exactly 128.
        string guidSuffix = Guid.NewGuid().ToString().Replace("-", string.Empty);
        int identifierMaxLength = 128;
        string replacedName = name.Length <= identifierMaxLength ? name ?? "" : name[..(identifierMaxLength - guidSuffix.Length)] + guidSuffix;

        return replacedName;
    }

    /// <summary>
    /// Three passes, whose order matters. First, named references are replaced by the matching
    /// NamedParameterValue collected from the original root. Next, numbered ParameterValues become
    /// constants. Last, every NamedParameterValue becomes a constant, including those substituted
    /// in the first pass.
    /// </summary>
    public static T ReplaceParametersWithConstants<T>(T root)
        where T : INode =>
        root
            // replace named parameter references with the parameter value
            .Transform(
                (IConstant expression) =>
                    expression is NamedParameterReference reference
                        ? root.Collect<NamedParameterValue>(parameter => parameter.Name == reference.Name).First()
                        : expression)
            // replace numbered parameter reference with the parameter value
            .Transform((IConstant expression) => expression is ParameterValue parameter ? IParameterToConstant(parameter) : expression)
            // replace remaining parameters with constants
            .Transform((IConstant expression) => expression is NamedParameterValue parameter ? IParameterToConstant(parameter) : expression);

    /// <summary>
    /// Maps the parameter's CLR value to a constant node. Booleans become 1 or 0, float widens to
    /// double, and integer types up to long and nint become ConstantInteger. Null becomes
    /// ConstantNull, and anything else, ulong for example, throws NotSupportedException.
    /// </summary>
    private static IConstant IParameterToConstant(IParameter parameter)
    {
        return parameter.Constant switch
        {
            bool boolean => new ConstantInteger(boolean ? 1 : 0),
            DateTime date => new ConstantDateTime(date),
            string text => new ConstantText(text),
            float @float => new ConstantDouble(@float),
            double @double => new ConstantDouble(@double),
            decimal @decimal => new ConstantDecimal(@decimal),
            sbyte @sbyte => new ConstantInteger(@sbyte),
            byte @byte => new ConstantInteger(@byte),
            short @short => new ConstantInteger(@short),
            ushort @ushort => new ConstantInteger(@ushort),
            int @int => new ConstantInteger(@int),
            uint @uint => new ConstantInteger(@uint),
            long @long => new ConstantInteger(@long),
            nint @nint => new ConstantInteger(@nint),
            null => new ConstantNull(),
            _ => throw new NotSupportedException("Unsupported parameter type: " + parameter.Constant?.GetType().Name)
        };
    }

    /// <summary>
    /// Matches one character that is not an ASCII letter or digit.
    /// </summary>
    [GeneratedRegex("[^A-Za-z0-9]")]
    private static partial Regex SpecialCharsRegex();

    private static string ReplaceSpecialCharacters(string input)
    {
        // Each matched character becomes one underscore, so the length of the input is preserved.
        return SpecialCharsRegex().Replace(input, "_");
    }
}

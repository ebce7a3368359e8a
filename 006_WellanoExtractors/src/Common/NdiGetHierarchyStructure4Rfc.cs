/*
 * Describes the RSNDI_SHIE_STRUCTURE_GET4 remote function, which returns its intervals and
 * hierarchy structure as import parameters instead of tables. When the layout is built locally,
 * Create supports only Unicode connections. The two overrides point the base class at those
 * imports when it fetches result rows.
 */
using System;

using ERPConnect;

using Wellano.Common;
using Wellano.Logging;

using static Wellano.Extractors.Common.NdiGetHierarchyStructureRfcBase;

namespace Wellano.Extractors.Common;

/// <summary>
/// Implements the RSNDI_SHIE_STRUCTURE_GET4 remote function call.
/// </summary>
public sealed class NdiGetHierarchyStructure4Rfc : NdiGetHierarchyStructureRfcBase
{
    /// <summary>
    /// The function name of the dynamically created ERPConnect function.
    /// </summary>
    public static readonly string FuncName = "RSNDI_SHIE_STRUCTURE_GET4";

    /// <inheritdoc />
    public override string FunctionName => FuncName;

    /// <summary>
    /// Prepares a reusable remote connection function.
    /// </summary>
    /// <returns>The dynamically created remote enabled function wrapper.</returns>
    public static new NdiGetHierarchyStructure4Rfc Create(in IR3Connection connection, bool createDynamically = false, in ILog logger = null)
    {
        // A non-Unicode connection throws NotSupportedException before any function is built. If
        // createDynamically is true, no encoding check happens at all.
        var function = createDynamically ? connection.CreateFunction(FuncName)
            : connection.IsUnicode ? CreateFunctionUnicode(in connection) : throw new NotSupportedException("Non-Unicode mode for NdiGetHierarchyStructure4Rfc is currently not supported. Please contact support.");
        return new NdiGetHierarchyStructure4Rfc(in connection, in function, in logger);
    }

    /// <inheritdoc />
    protected override RFCTable GetHierarchyStructure() => RfcFunction.Imports[HierarchyStructureKey].ToTable();

    /// <inheritdoc />
    protected override RFCTable GetHierarchyIntervalTable() => RfcFunction.Imports[IntervalsKey].ToTable();

    private static RFCFunction CreateFunctionUnicode(in IR3Connection connection)
    {
        var function = new RFCFunction(connection, FuncName);

        // Both result sets are declared as imports, so the overrides above must read them with
        // ToTable. A dynamically created function has to expose them under the same keys for those
        // overrides to work.
        function.Imports.Add(CreateIntervalsImportUnicode4AndNew());
        function.Imports.Add(CreateHierarchyStructureImportUnicode4AndNew());

        function.Exports.Add(CreateNodeNameTableExportUnicode());
        function.Exports.Add(CreateHierarchyKeyExportUnicode());
        function.Exports.Add(CreateHierarchySelectionExportUnicode());

        return function;
    }

    private NdiGetHierarchyStructure4Rfc(in IR3Connection connection, in RFCFunction function, in ILog logger = null) : base(in function, in connection, in logger) { }
}

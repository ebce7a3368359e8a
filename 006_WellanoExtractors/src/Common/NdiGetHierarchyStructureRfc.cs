/*
 * Describes the RSNDI_SHIE_STRUCTURE_GET remote function for the shared hierarchy-structure base
 * class, using the table layouts from the builders suffixed Oldest. Create either lets the
 * connection derive the function from remote metadata or assembles it locally. The local build
 * picks Unicode or non-Unicode builders imported statically from the base class.
 */
using ERPConnect;

using Wellano.Common;
using Wellano.Logging;

using static Wellano.Extractors.Common.NdiGetHierarchyStructureRfcBase;

namespace Wellano.Extractors.Common;

/// <summary>
/// Implements the RSNDI_SHIE_STRUCTURE_GET remote function call.
/// </summary>
public sealed class NdiGetHierarchyStructureRfc : NdiGetHierarchyStructureRfcBase
{
    /// <summary>
    /// The function name of the dynamically created ERPConnect function.
    /// </summary>
    public static readonly string FuncName = "RSNDI_SHIE_STRUCTURE_GET";

    /// <inheritdoc />
    public override string FunctionName => FuncName;

    /// <summary>
    /// Prepares a reusable remote connection function.
    /// </summary>
    /// <returns>
    /// The dynamically created remote enabled function wrapper.
    /// </returns>
    public static new NdiGetHierarchyStructureRfc Create(in IR3Connection connection, bool createDynamically = false, in ILog logger = null)
    {
        // Setting createDynamically skips the IsUnicode check. The two local paths differ only in
        // their encoding-specific builders and register the same three exports and two tables.
        var function = createDynamically ? connection.CreateFunction(FuncName)
            : connection.IsUnicode ? CreateFunctionUnicode(in connection) : CreateFunctionNonUnicode(in connection);
        return new NdiGetHierarchyStructureRfc(in connection, in function, in logger);
    }

    private static RFCFunction CreateFunctionUnicode(in IR3Connection connection)
    {
        var function = new RFCFunction(connection, FuncName);

        function.Exports.Add(CreateNodeNameTableExportUnicode());
        function.Exports.Add(CreateHierarchyKeyExportUnicode());
        function.Exports.Add(CreateHierarchySelectionExportUnicode());

        // Intervals and structure are registered as tables, and this class overrides no accessor,
        // so reading them is left entirely to the base class.
        function.Tables.Add(CreateIntervalsTableUnicodeOldest());
        function.Tables.Add(CreateHierarchyStructureTableUnicodeOldest());

        return function;
    }

    private static RFCFunction CreateFunctionNonUnicode(in IR3Connection connection)
    {
        var function = new RFCFunction(connection, FuncName);

        function.Exports.Add(CreateNodeNameTableExportNonUnicode());
        function.Exports.Add(CreateHierarchyKeyExportNonUnicode());
        function.Exports.Add(CreateHierarchySelectionExportNonUnicode());

        function.Tables.Add(CreateIntervalsTableNonUnicodeOldest());
        function.Tables.Add(CreateHierarchyStructureTableNonUnicodeOldest());

        return function;
    }

    /// <summary>
    /// This constructor is private, so Create is the only way to get an instance. Connection and
    /// function swap places when they are forwarded to the base constructor.
    /// </summary>
    private NdiGetHierarchyStructureRfc(in IR3Connection connection, in RFCFunction function, in ILog logger = null)
        : base(in function, in connection, in logger) { }
}

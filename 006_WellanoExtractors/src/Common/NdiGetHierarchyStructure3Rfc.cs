/*
 * Describes the RSNDI_SHIE_STRUCTURE_GET3 remote function for the shared hierarchy-structure base
 * class and hands the resulting function to it. Create either lets the connection build the
 * function from the remote system's metadata or assembles it locally. The local build uses Unicode
 * or non-Unicode field layouts from the builders imported statically from the base class.
 */
using ERPConnect;

using Wellano.Common;
using Wellano.Logging;

using static Wellano.Extractors.Common.NdiGetHierarchyStructureRfcBase;

namespace Wellano.Extractors.Common;

/// <summary>
/// Implements the RSNDI_SHIE_STRUCTURE_GET3 remote function call.
/// </summary>
public sealed class NdiGetHierarchyStructure3Rfc : NdiGetHierarchyStructureRfcBase
{
    /// <summary>
    /// The function name of the dynamically created ERPConnect function.
    /// </summary>
    public static readonly string FuncName = "RSNDI_SHIE_STRUCTURE_GET3";

    /// <inheritdoc />
    public override string FunctionName => FuncName;

    /// <summary>
    /// Prepares a reusable remote connection function.
    /// </summary>
    /// <returns>
    /// The dynamically created remote enabled function wrapper.
    /// </returns>
    public static new NdiGetHierarchyStructure3Rfc Create(in IR3Connection connection, bool createDynamically = false, in ILog logger = null)
    {
        // With createDynamically set, IsUnicode is never checked. Otherwise the connection's
        // encoding decides which local builder defines the field layouts.
        var function = createDynamically ? connection.CreateFunction(FuncName)
            : connection.IsUnicode ? CreateFunctionUnicode(in connection) : CreateFunctionNonUnicode(in connection);
        return new NdiGetHierarchyStructure3Rfc(in connection, in function, in logger);
    }

    private static RFCFunction CreateFunctionUnicode(in IR3Connection connection)
    {
        var function = new RFCFunction(connection, FuncName);

        function.Exports.Add(CreateNodeNameTableExportUnicode());
        function.Exports.Add(CreateHierarchyKeyExportUnicode());
        function.Exports.Add(CreateHierarchySelectionExportUnicode());

        // The intervals and structure tables use the version-3 layouts, which is what sets this
        // class apart from the other hierarchy-structure wrappers.
        function.Tables.Add(CreateIntervalsTableUnicode3());
        function.Tables.Add(CreateHierarchyStructureTableUnicode3());

        return function;
    }

    private static RFCFunction CreateFunctionNonUnicode(in IR3Connection connection)
    {
        var function = new RFCFunction(connection, FuncName);

        function.Exports.Add(CreateNodeNameTableExportNonUnicode());
        function.Exports.Add(CreateHierarchyKeyExportNonUnicode());
        function.Exports.Add(CreateHierarchySelectionExportNonUnicode());

        function.Tables.Add(CreateIntervalsTableNonUnicode3());
        function.Tables.Add(CreateHierarchyStructureTableNonUnicode3());

        return function;
    }

    /// <summary>
    /// This constructor is private, so Create is the only way to get an instance. The base
    /// constructor takes the function before the connection.
    /// </summary>
    private NdiGetHierarchyStructure3Rfc(in IR3Connection connection, in RFCFunction function, in ILog logger = null)
        : base(in function, in connection, in logger) { }
}

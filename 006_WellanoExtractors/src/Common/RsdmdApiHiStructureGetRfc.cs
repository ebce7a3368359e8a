using System;

using ERPConnect;

using Wellano.Common;
using Wellano.Logging;

using static Wellano.Extractors.Common.NdiGetHierarchyStructureRfcBase;

namespace Wellano.Extractors.Common;

/// <summary>
/// Implements the RSDMD_API_HI_STRUCTURE_GET remote function call.
/// </summary>
public sealed class RsdmdApiHiStructureGetRfc : NdiGetHierarchyStructureRfcBase
{
    /// <summary>
    /// The function name of the dynamically created ERPConnect function.
    /// </summary>
    public static readonly string FuncName = "RSDMD_API_HI_STRUCTURE_GET";

    /// <inheritdoc />
    public override string FunctionName => FuncName;

    /// <summary>
    /// Prepares a reusable remote connection function.
    /// </summary>
    /// <returns>The dynamically created remote enabled function wrapper.</returns>
    public static RsdmdApiHiStructureGetRfc Create(in IR3Connection connection, bool createDynamically = false, in ILog logger = null)
    {
        // Without createDynamically, only Unicode connections are accepted. Otherwise
        // NotSupportedException is thrown before construction.
        var function = createDynamically ? connection.CreateFunction(FuncName)
            : connection.IsUnicode ? CreateFunctionUnicode(in connection) : throw new NotSupportedException("Non-Unicode mode for RsdmdApiHiStructureGetRfc is currently not supported. Please contact support.");
        return new RsdmdApiHiStructureGetRfc(in connection, in function, in logger);
    }

    /// <summary>
    /// Generates a new <see cref="RFCFunction"/> instance based on a specific <see cref="IR3Connection"/>, this instance can then be used to call remote functions.
    /// </summary>
    /// <param name="connection">The connection to use.</param>
    /// <returns>Returns a new, unicode-compatible <see cref="RFCFunction"/> instance.</returns>
    public static RFCFunction CreateFunctionUnicode(in IR3Connection connection)
    {
        var function = new RFCFunction(connection, FuncName);

        // Intervals and structure are imports here. The overrides below look them up under
        // IntervalsKey and HierarchyStructureKey, so these registrations must stay under those
        // names.
        function.Imports.Add(CreateIntervalsImportUnicode4AndNew());
        function.Imports.Add(CreateHierarchyStructureImportUnicode4AndNew());

        function.Exports.Add(CreateNodeNameTableExportUnicode());
        function.Exports.Add(CreateHierarchyKeyExportUnicode());
        function.Exports.Add(CreateHierarchySelectionExportUnicode());

        return function;
    }

    /// <inheritdoc />
    protected override RFCTable GetHierarchyStructure() => RfcFunction.Imports[HierarchyStructureKey].ToTable();

    /// <inheritdoc />
    protected override RFCTable GetHierarchyIntervalTable() => RfcFunction.Imports[IntervalsKey].ToTable();

    private RsdmdApiHiStructureGetRfc(in IR3Connection connection, in RFCFunction function, in ILog logger = null)
        : base(function, connection, logger) { }
}

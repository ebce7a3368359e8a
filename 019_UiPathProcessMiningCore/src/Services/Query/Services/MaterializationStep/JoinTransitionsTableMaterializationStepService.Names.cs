/*
 * Derives internal names and field ids for the jtt step, all built on Utils.QmInternalName with
 * the jtt prefix.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public partial class JoinTransitionsTableMaterializationStepService
{
    public static string QmInternalName(string entityName) => Utils.QmInternalName("jtt", entityName);

    /// <summary>
    /// The table id and internal name are joined by one underscore, so table Cases gives Cases_
    /// followed by the internal name.
    /// </summary>
    public static FieldId QmInternalFieldId(string tableId, string entityName) => new FieldId(tableId +  "_" + QmInternalName(entityName));

    public static FieldId QmInternalFieldId(string entityName) => new FieldId(QmInternalName(entityName));
}

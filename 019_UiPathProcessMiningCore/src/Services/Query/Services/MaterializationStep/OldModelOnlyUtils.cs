/*
 * Builds QM-internal names and field ids for entities under one fixed step name, handing the
 * prefixing to Utils.QmInternalName, so names that already carry the prefix come back unchanged.
 */
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public static class OldModelOnlyUtils
{
    public static string QmInternalName(string entityName)
    {
        return Utils.QmInternalName("jmot", entityName);
    }

    public static FieldId QmInternalFieldId(string entityName)
    {
        return new FieldId(QmInternalName(entityName));
    }
}

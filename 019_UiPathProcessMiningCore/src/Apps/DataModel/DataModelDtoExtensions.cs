using System;

using System.Linq;

using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Apps.DataModel;

public static class DataModelDtoExtensions
{
    public static IProcessDto GetProcessById(this DataModelDto dataModel, ProcessId? processId)
    {
        // With no processId the first process is returned; a null process list or no match throws
        // rather than returning null.
        return dataModel.Processes?.FirstOrDefault(p => processId.HasValue ? p.Id == processId : true)
            ?? throw new InvalidOperationException("ProcessById resolver is not set");
    }

    /// <summary>
    /// True only when the list holds exactly one element and it is a ProcessDto.
    /// </summary>
    public static bool WithoutProcessId(this DataModelDto dataModel)
        => dataModel.Processes is [ProcessDto];

    /// <summary>
    /// Gets the original CaseId field for a case table (where data was cleaned and/or CaseId was converted into GUID)
    /// </summary>
    public static ColumnField? GetOriginalCaseId(this DataModelDto userDataModel, Table caseTable)
    {
        // Single throws if the case table has no entry or several entries in the user model; a
        // null model yields null.
        var originalCaseIdColumn = userDataModel
            ?.Tables.Single(t => t.Name == caseTable.Id).PrimaryKey;
        return originalCaseIdColumn == null ? null : caseTable.GetFieldByColumn(originalCaseIdColumn.Value);
    }
}

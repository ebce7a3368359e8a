/*
 * Converts a ProcessCasesDefinitionDto into a ProcessCasesDefinition by resolving its column
 * references through the resolver.
 */
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public static class ProcessCasesDefinitionExtensions
{
    /// <summary>
    /// The caseId is passed straight through rather than resolved from the DTO.
    /// </summary>
    public static ProcessCasesDefinition FromDto(this ProcessCasesDefinitionDto dto, ColumnField caseId,
        IProcessTables tableNames,IAppObjectResolver resolver)
    {
        // Arguments are positional and must follow the constructor's parameter order; conformance,
        // cycle time and waiting time are looked up by fixed column id on the mined-cases table
        // instead of coming from the DTO.
        var cd = new ProcessCasesDefinition(caseId,
            resolver.GetColumnField(dto.DisplayCaseId),
            resolver.TryGetInternalPmtField(null, tableNames.MinedCases, new DataModel.ColumnId("CASE_CONFORMING")),
            resolver.GetOptionalColumnField(dto.CaseIsCompleted),
            resolver.GetOptionalColumnField(dto.PtsTraceStatusColumn),
            resolver.GetOptionalColumnField(dto.PtsPackageVersionColumn),
            resolver.GetOptionalColumnField(dto.VariationId),
            resolver.GetOptionalColumnField(dto.Start),
            resolver.GetOptionalColumnField(dto.End),
            resolver.GetOptionalColumnField(dto.ThroughputTime),
            resolver.TryGetInternalPmtField(null, tableNames.MinedCases, new DataModel.ColumnId("CASE_CYCLE_TIME")),
            resolver.TryGetInternalPmtField(null, tableNames.MinedCases, new DataModel.ColumnId("CASE_WAITING_TIME")));

        return cd;
    }
}

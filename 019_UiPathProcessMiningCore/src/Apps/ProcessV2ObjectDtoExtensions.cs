using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public static class ProcessV2ObjectDtoExtensions
{
    /// <summary>
    /// The case definition of the second app format, as ProcessCasesDefinitionExtensions.FromDto
    /// builds the first's: the object table's columns named in the dto, the rest from the mined
    /// cases table.
    /// </summary>
    public static ProcessCasesDefinition FromDto(this ProcessV2ObjectDto dto, ColumnField caseId, string minedCases, IAppObjectResolver resolver)
    {
        var table = resolver.GetTable(dto.Table);
        ColumnField Mined(string column) => resolver.TryGetInternalPmtField(null, minedCases, new ColumnId(column));
        return new ProcessCasesDefinition(caseId,
            table.GetFieldByColumn(dto.DisplayId),
            Mined(ColumnKnownNames.CaseConforming),
            table.GetOptionalFieldByColumn(dto.IsCompletedColumn)!,
            table.GetOptionalFieldByColumn(dto.PtsTraceStatusColumn)!,
            table.GetOptionalFieldByColumn(dto.PtsPackageVersionColumn)!,
            Mined(ColumnKnownNames.VariationId),
            Mined(ColumnKnownNames.CaseStart),
            Mined(ColumnKnownNames.CaseEnd),
            Mined(ColumnKnownNames.CaseThroughputTime),
            Mined(ColumnKnownNames.CaseCycleTime),
            Mined(ColumnKnownNames.CaseWaitingTime));
    }
}

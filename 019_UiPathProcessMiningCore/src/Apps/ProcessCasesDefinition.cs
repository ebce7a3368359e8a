namespace UiPath.ProcessMining.Core.Apps
{
    /// <summary>
    /// This is a class for the application processrecord that defines the case-table mapping for each app
    /// </summary>
    public record ProcessCasesDefinition(ColumnField CaseId, 
        ColumnField DisplayCaseId,
        ColumnField CaseConforming,
        ColumnField CaseIsCompleted,
        ColumnField PtsTraceStatus,
        ColumnField PtsPackageVersion,
        ColumnField VariationId,
        ColumnField Start,
        ColumnField End,
        ColumnField ThroughputTime,
        ColumnField CycleTime,
        ColumnField WaitingTime)
    {
        /// <summary>
        /// The case table comes from CaseId alone; the other columns' tables are never compared
        /// with it, and a null CaseId throws here.
        /// </summary>
        public Table CaseTable => CaseId.Table;
    }
}

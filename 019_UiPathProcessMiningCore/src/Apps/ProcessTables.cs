/*
 * Gives the table names that process-mining queries use. The cases and event log names come from
 * PmtParameters, and most of the others are fixed strings.
 */
using System.Linq.Expressions;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.DataPipeline;

namespace UiPath.ProcessMining.Core.Apps;

public class ProcessTables : IProcessTables
{
    public string CasesTableFqn => PmtParameters.Cases.Table.Value;
    
    public string EventLogTableFqn => PmtParameters.EventLog.Table.Value;
    
    public string MinedNodes => "MINED_NODES";

    public string MinedCases => "MINED_CASES";

    public string MinedEvents => "MINED_EVENTS";

    public string MinedTransitions => "MINED_TRANSITIONS";

    /// <summary>
    /// The initializer runs once per instance, so the prefixed name is computed a single time. The
    /// expression-bodied members above are evaluated on each access.
    /// </summary>
    public string Transitions { get; } = QueryConstants.QmPrefixed("pmt_MINED_TRANSITIONS");

    public string VariationDeviations => "VARIATION_DEVIATIONS";

    public string ModelOnlyEvents => "MINED_EVENTS_MODEL_ONLY";

    public string ModelOnlyTransitions => "MINED_TRANSITIONS_MODEL_ONLY";

    public string DirectlyFollowsRelations => "DIRECTLY_FOLLOWS_RELATIONS";

    /// <summary>
    /// The name is read from the column definition, so the table name matches what that definition
    /// uses.
    /// </summary>
    public string IndirectlyFollowsRelations => InternalColumns.IndirectlyFollowsRelations.TableName; 

    public string Inefficiencies => "INEFFICIENCIES";

    public string InefficiencyCases => "INEFFICIENCY_CASES";
}

/*
 * Builds the ordered list of materialization step types for one mode and database type, tagging
 * each step with the mode it runs under. Prepare yields the fixed prepare list, Materialize yields
 * a list filtered by database type, and Full yields both in that order. Two reference-field steps
 * sit in both lists, so Full runs each of them twice, once per mode.
 */
using UiPath.ProcessMining.Core.Common;
using UiPath.ProcessMining.Database.Abstract;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class StepOrderService : IStepOrderService
{
    private readonly MaterializeMode _mode;
    private readonly DatabaseType _databaseType;

    public StepOrderService(MaterializeMode mode, DatabaseType databaseType)
    {
        _mode = mode;
        _databaseType = databaseType;
    }

    /// <summary>
    /// Gets the execution order of steps.
    /// </summary>
    public IEnumerable<(MaterializeMode mode, Type serviceType)> Steps => _mode switch
    {
        MaterializeMode.Prepare => PrepareSteps.Select(x => (MaterializeMode.Prepare, x)),
        MaterializeMode.Materialize => MaterializeSteps.Select(x => (MaterializeMode.Materialize, x)),
        MaterializeMode.Full => (
            PrepareSteps.Select(x => (MaterializeMode.Prepare, x))
            .Concat(MaterializeSteps.Select(x => (MaterializeMode.Materialize, x)))
        ),
    };

    /// <summary>
    /// Static and independent of the database type; it ends with the step that writes the details
    /// table tagged with mode Prepare.
    /// </summary>
    private static IEnumerable<Type> PrepareSteps => 
    [
        typeof(GetDataModelTablesMaterializationStepService),
        typeof(ValidateDataMatchesDataModelMaterializationStepService),
        typeof(ExistingFieldsMaterializationStepService),
        typeof(ValidateRequiredFieldsMaterializationStepService),
        typeof(ValidateReferenceFieldDataMaterializationStepService),
        typeof(HandleDuplicatePrimaryKeyMaterializationStepService),
        typeof(CleanupReferenceFieldViolationsMaterializationStepService),
        typeof(CleanupEventsNullValuesMaterializationStepService),
        typeof(CleanupCasesNullValuesMaterializationStepService),
        typeof(IntegerIdFieldMaterializationStepService),
        typeof(EventsCalculatedEventIdMaterializationStepService),
        typeof(EventLogMaterializationStepService),
        typeof(EventLogV2MaterializationStepService),
        typeof(StorePrepareMaterializationDetailsMaterializationStepService),
    ];
    /// <summary>
    /// An iterator, so the database-type checks run each time it is enumerated. SQL Server gets
    /// three extra steps and Snowflake gets the export step; any other type gets none of these
    /// four.
    /// </summary>
    private IEnumerable<Type> MaterializeSteps
    {
        get
        {
            yield return typeof(LoadMaterializationDetailsMaterializationStepService);

            yield return typeof(ValidateReferenceFieldDataMaterializationStepService);

            if (_databaseType == DatabaseType.SQLServer)
            {
                // Don't do this where features don't work e.g. Snowflake.
                yield return typeof(CreateInputTableIndexesAndStatisticsMaterializationStepService);
            }

            yield return typeof(UnionEventsAndTransitionsWithModelOnlyMaterializationStepService);

            yield return typeof(JoinProcessMinerDataMaterializationStepService);

            yield return typeof(JoinTransitionsTableMaterializationStepService);

            yield return typeof(JoinProcessMinerVariationDeviationsMaterializationStepService);

            yield return typeof(CleanupReferenceFieldViolationsMaterializationStepService);

            yield return typeof(DetermineAnomalyDetectionMaterializationStepService);

            yield return typeof(JoinInefficienciesMaterializationStepService);

            yield return typeof(AddMissingPrimaryKeysMaterializationStepService);

            yield return typeof(StringToIntOptimizationMaterializationStepService);

            yield return typeof(CountDistinctToSumMaterializationStepService);

            yield return typeof(CalculatedFieldsMaterializationStepService);

            // This step points TableFqns at its shrunk views, so only steps listed after it get
            // those view names through the details it returns.
            if (_databaseType == DatabaseType.SQLServer)
            {
                // Don't do this where feature doesn't work e.g. Snowflake.
                yield return typeof(ShrinkStringsToFitMaterializationStepService);
            }

            yield return typeof(InstantiateViewsMaterializationStepService);

            yield return typeof(ValidateFieldTypesMaterializationStepService);

            yield return typeof(MetadataMaterializationStepService);

            yield return typeof(JoinTablesMaterializationStepService);

            if (_databaseType == DatabaseType.SQLServer)
            {
                // Don't do this where features don't work e.g. Snowflake.
                yield return typeof(UpdateDatabaseStatisticsMaterializationStepService);
            }

            if (_databaseType == DatabaseType.Snowflake)
            {
                // Don't do this where features don't work e.g. SQL Server.
                yield return typeof(ExportToObjectStorageMaterializationStepService);
            }

            // Last in the list, so the stored JSON is taken from the details the context holds
            // once every earlier step has run.
            yield return typeof(StoreMaterializationDetailsMaterializationStepService);
        }
    }
}

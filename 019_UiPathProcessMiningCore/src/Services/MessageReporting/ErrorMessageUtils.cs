/*
 * Holds the message templates for four kinds of report. Each is a read-only map from an enum value
 * to text with {{Name}} placeholders, which MessageReportingService finds with TemplateParamsRegex
 * and fills from a message's details. Each map is built with a collection initializer and then
 * turned into an ImmutableDictionary. A repeated key therefore fails with ArgumentException during
 * type initialization, and writes through the IDictionary interface throw NotSupportedException.
 * Placeholder names must match the detail keys the reporter supplies, because an unmatched name is
 * logged as a warning and filled with "n/a".
 */
using System.Collections.Frozen;
using System.Collections.Immutable;

namespace UiPath.ProcessMining.Core.Services.MessageReporting;

/// <summary>
/// The interpolated entries double their braces twice because in a $-string {{ yields one brace:
/// $"'{{{{TableName}}}}'" becomes '{{TableName}}', the same text the plain-string entries write
/// directly. When a key is absent from a map, GetLoggingTemplate logs a warning and retries with
/// the enum's default value. That default therefore needs an entry in the map being read, or the
/// retry throws KeyNotFoundException. UserInformation and UserError each have a
/// RecordsInTableWithNoCorrespondingRecordsToBeNullified member; these are separate keys in
/// separate maps, each with its own wording.
/// </summary>
public static class ErrorMessageUtils
{
    /// <summary>
    /// The templates in this warning are the only place users can see them. So they must be user-friendly and explain
    /// how they can adjust their settings or processes to avoid the warning. At least one template must be defined for
    /// each warning.
    /// </summary>
    public static readonly IDictionary<UserInformation, string> UserInformationTemplates =
        new Dictionary<UserInformation, string>
        {
            { UserInformation.CreatingJoinMaterialization, "Creating join materialization from '{{Originals}}' to '{{Name}}'..." },
            { UserInformation.CreatingTableIfNotExists, "Creating '{{TableName}}' table if not exists..." },
            { UserInformation.LoadingMaterializationDetails, "Loading materialization details from table '{{TableName}}'..." },
            { UserInformation.SavingModelForTable, "Saving model for '{{TableName}}'..." },
            { UserInformation.CreatingNewEventsTable, "Creating new events table '{{EventsTable}}' to join mined data into events" },
            { UserInformation.CreatingNewCasesTable, "Creating new cases table '{{CasesTable}}' to add 'Variation_ID information'" },
            { UserInformation.CreatingNewTransitions, "Creating new transitions table '{{TransitionsTable}}'" },
            { UserInformation.CreatingNewIndirectlyFollowedByTable, "Creating new indirectly-followed-by table" },
            { UserInformation.CreatingNewDerivedTable, "Creating new derived table '{{TargetTable}}' from '{{SourceTable}}'" },
            { UserInformation.SkippingTypeValidation, "Type validation disabled by feature flag, skipping." },
            { UserInformation.RunningMaterializationStep, "Running materialization step {{Count}}/{{Total}} '{{Step}}'" },
            { UserInformation.QueryMaterializationCompleted, "Successfully executed {{Count}}/{{Total}} materialization steps" },
            { UserInformation.GeneratingIntegerId, "Generating internal id for field '{{Table}}'.'{{Field}}'" },
            { UserInformation.GeneratingReferenceView, "Generating view with internal id references for '{{Table}}'" },
            { UserInformation.InstantiatingView, "Instantiating view '{{View}}' on table '{{Table}}'" },
            { UserInformation.AddingMissingPrimaryKey, "Adding primary key '{{Field}}' to table '{{Table}}' (new view '{{View}}')" },
            { UserInformation.AddingTransitionInformation, "Adding transition information to table '{{TransitionsTable}}' (new view '{{View}}')" },
            { UserInformation.UpdatingStatistics, "Updating statistics for '{{Table}}'" },
            { UserInformation.CreatedClusterIndex, "Created cluster index for '{{Table}}': {{State}}" },
            { UserInformation.SuccessfullyExportedTable, "Successfully exported table '{{TableName}}' to external location '{{StageName}}'" },
            { UserInformation.RecordsInTableWithNoCorrespondingRecordsToBeNullified, "{{Count}} values of '{{T1}}.{{C1}}' were not pointing to any existing '{{T2}}.{{C2}}', these have been made NULL." },
            { UserInformation.QueueItemsSent, "Sent {{CaseCount}} queue items to queue '{{QueueName}}'." },
            { UserInformation.EventsAreNotConnected, "In process {{Process}}, {{FilteredEventsCount}} events are not connected to any object in the {{Table}} table. They are filtered out." },
        }.ToImmutableDictionary();

    /// <summary>
    /// The templates in this warning are the only place users can see them. So they must be user-friendly and explain
    /// how they can adjust their settings or processes to avoid the warning. At least one template must be defined for
    /// each warning.
    /// </summary>
    public static readonly IDictionary<UserWarning, string> UserWarningTemplates =
        new Dictionary<UserWarning, string>
        {
            { UserWarning.ExistingColumnWillBeReplaced, $"Data in column '{{{{TableName}}}}.{{{{ColumnName}}}}' will be replaced with values computed by the process miner" },
            { UserWarning.ExistingTableWillBeReplaced, $"Table {{{{TableName}}}} should not exist, it will be replaced with values computed by the process miner" },
            { UserWarning.RecordsInTableWithNoCorrespondingRecordsToBeDeleted, "{{Count}} rows in table '{{T1}}' were filtered out and will not be available in your app because they had no corresponding records in table '{{T2}}'." },
            { UserWarning.InvalidFieldBackingColumnType, "The data accessed through field '{{Field}}' is treated as NULL because its kind '{{FieldKind}}' is not compatible with the data type '{{DatabaseType}}' of backing column '{{DatabaseTable}}.{{DatabaseColumn}}'." },
            { UserWarning.SomeDuplicatePrimaryKeys, "Some duplicate primary keys found in '{{TableName}}', {{Count}} rows have been removed." },
            { UserWarning.CannotExportTable, "Export of table '{{TableName}}' to external location '{{StageName}}' is not supported." },
            { UserWarning.ErrorWhileExportingTable, "Error while trying to export table '{{TableName}}' to external location '{{StageName}}': {{ErrorMessage}}." },
            { UserWarning.QueueLimitReached, "No queue items are sent because the limit of {{QueueItemsLimit}} for queue '{{QueueName}}' is reached. Adjust the configuration in the automation manager to increase the limit or send less queue items at once." },
            { UserWarning.CannotSendQueueItems, $"Cannot send queue items to queue '{{{{QueueName}}}}'. {{{{Message}}}}" },
            { UserWarning.EventLogLargeComparedToInput, "Process '{{process}}' has many rows compared to the total number of event rows. It has {{events}} rows."},
            { UserWarning.RowsAreFilteredOutBecauseOfNullValuesInMandatoryField, "{{FilteredRowCount}} rows were filtered out and will not be available in your app because the column {{Table}}.{{Column}} contains NULL values. Please edit the data transformations to make sure there are no NULL values." },
        }.ToImmutableDictionary();

    /// <summary>
    /// The templates in this error are mainly used in Log content without being exposed to end-users. They must be
    /// concise and informative for developers. At least one template must be defined for each error.
    /// </summary>
    public static readonly IDictionary<SystemError, string> SystemErrorTemplates =
        new Dictionary<SystemError, string>
        {
            { SystemError.FailedToExecuteCommand, $"Failed to execute command: {{{{Message}}}}" },
            { SystemError.FieldWithUnknownDataType, "Field with unknown data type: '{{FieldId}}' ('{{DbId}}', '{{Table}}'.'{{Column}}')" },
            { SystemError.FieldWithUnknownDataTypeInternal, "Internal field with unknown data type: '{{Field}}'" },
            { SystemError.InvalidFieldBackingColumnType, "Field '{{FieldId}}' of kind '{{FieldKind}}' and backing column '{{DatabaseTable}}.{{DatabaseColumn}}' has a mismatched database-column type after materialization: expected '{{ExpectedDatabaseType}}' but found '{{ActualDatabaseType}}'." },
            { SystemError.RequiredTableIsMissing, "The required table '{{TableName}}' is missing." },
        }.ToImmutableDictionary();

    public static readonly IDictionary<UserError, string> UserErrorTemplates =
        new Dictionary<UserError, string>
        {
            { UserError.InvalidArguments, "Invalid arguments: {{Message}}"},
            { UserError.RequiredColumnIsMissing, "The required column '{{ColumnName}}' in table '{{TableName}}' is missing." },
            { UserError.RequiredFieldIsMissingOrAllNull, "The required field '{{FieldId}}' is missing or contains only NULL values." },
            { UserError.ManyDuplicatePrimaryKeys, "Many duplicate primary keys found in table: '{{TableName}}'." },
            { UserError.DataModelTableNotPresentInDatabase, "Table '{{TableName}}' is present in the data model, but doesn't exist in database."},
            { UserError.DataModelPrimaryKeyNotPresentInDatabase, "Table '{{TableName}}' has a primary key '{{ColumnName}}' in the data model, it doesn't exist in database."},
            { UserError.InvalidColumnName, "Column name '{{ColumnName}}' contains one or more disallowed characters. See https://docs.product.example/process-mining/automation-cloud/latest/user-guide/adding-fields#special-characters-in-field-names for more information."},
            { UserError.ColumnNameReserved, "Column name '{{ColumnName}}' is a reserved name for process tables."},
            { UserError.RecordsInTableWithNoCorrespondingRecordsToBeNullified, "{{Count}} values of '{{T1}}.{{C1}}' were not pointing to any existing {{T2}}.{{C2}}, which is not allowed for this column." },
            { UserError.AllEventsTableAreEmpty, "All events tables are empty." },
            { UserError.EventLogTooLarge, "Process '{{process}}' is too large, it has {{events}} events." },
            { UserError.PrimaryKeyIsMissing, "Required primary key for table '{{TableName}}' is missing." },
        }.ToImmutableDictionary();
}

/*
 * Checks that every column-backed field in the app model agrees with the type the warehouse
 * reports for its backing column, reporting each mismatch as a message rather than failing. When
 * the feature flag is off it reports a skip and does nothing else. Otherwise it builds the app
 * model, describes the columns of all its tables in one warehouse query, and keys the results by
 * table id and column name so they can be matched to each field's DbId. Fields with no parsed
 * type, a type unfit for their kind, or a type differing from the declared one are then reported,
 * and the incoming details are returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.MessageReporting;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using static UiPath.ProcessMining.Core.Services.Query.Ast.DescribeColumns;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep
{
    public class ValidateFieldTypesMaterializationStepService : IMaterializationStepService
    {
        private readonly IQueryExecutor queryExecutor;
        private readonly IAppModelProviderService appModelProviderService;
        private readonly UiPath.ProcessMining.Core.FeatureFlags.Contract.IFeatureFlagProvider featureProvider;
        private readonly IMessageReportingService messages;

        public ValidateFieldTypesMaterializationStepService(
            IQueryExecutor queryExecutor,
            IAppModelProviderService appModelProviderService,
            UiPath.ProcessMining.Core.FeatureFlags.Contract.IFeatureFlagProvider featureProvider,
            IMessageReportingService messages)
        {
            this.queryExecutor = queryExecutor;
            this.appModelProviderService = appModelProviderService;
            this.featureProvider = featureProvider;
            this.messages = messages;
        }

        public async Task<MaterializationDetailsDto> Execute(IMaterializationContext context, CancellationToken cancellationToken)
        {
            // With the flag off, no warehouse query runs and the details pass through untouched.
            if (!featureProvider.Get<bool>("QM.TypeValidation.Enabled"))
            {
                messages.Report(UserInformation.SkippingTypeValidation);
                return context.QmDetailsDto;
            }

            var application = appModelProviderService.FromDto(context.AppModelDto, new AppModelDetails(context.QmDetailsDto), internalPmtFieldsOptional: true);
            // Warehouse rows name tables by fully qualified name, so this map turns that back into
            // the table id used in field DbIds, e.g. id "Cases" and column "Amount" give the key
            // "Cases.Amount".
            var tableIdFromFqn = application.Tables.ToDictionary(kv => kv.Value.Fqn, kv => kv.Value.Id);
            var tableDescriptions = (await queryExecutor.QueryWarehouseAsync<ColumnInfo>(
                    new DescribeColumns(application.Tables.Select(table => new TableName(table.Value.Fqn)).ToList()),
                    cancellationToken))
                .ToDictionary(i => $"{tableIdFromFqn.TryGetValue(i.TableName)}.{i.ColumnName}", i => i);

            // Pairs each field with its described column and parses the reported type; a missing
            // description or missing DataType leaves dataType null, which alone flags the field.
            var mistypedFields = application.ColumnFields().Values
                .Select(field => (field, info: tableDescriptions.TryGetValue(field.DbId)))
                .Select(x => (
                    field: x.field,
                    dataType: x.info?.DataType is { } dataType ? ColumnDataTypeParser.Parse(dataType) : default(ColumnDataType?),
                    x.info))

                .Where(x => x.dataType is not { } dataType || !DatabaseTypeValidation.IsValidDatabaseTypeForFieldKind(dataType, x.field.DataKind) || dataType != x.field.DatabaseType)
                .ToList();

            // Each flagged field produces at most one message, and the continue statements keep
            // later checks from reporting it again.
            foreach (var (field, dataType, info) in mistypedFields)
            {
                // An internal field with an Unknown declared type is reported as a system error
                // with its serialized details, whether or not its column was found.
                if (field.DatabaseType == ColumnDataType.Unknown && field.IsInternal())
                {
                    var errorDetails = new Dictionary<string, string>
                    {
                        ["Field"] = JsonConvert.SerializeObject(new
                        {
                            field.DebugName,
                            field.DatabaseType,
                            field.DbId,
                            field.DataKind,
                            Table = field.Table.Id,
                            field.Exists,
                            FieldId = field.Id,
                            field.IsRestricted
                        })
                    };
                    this.messages.Report(SystemError.FieldWithUnknownDataTypeInternal, errorDetails);
                    continue;
                }

                // A flagged field with no described column produces no message here.
                if (info is not null)
                {
                    // Tests the declared type, not the warehouse type, against the field kind;
                    // this is a user warning and ends handling of the field.
                    if (!DatabaseTypeValidation.IsValidDatabaseTypeForFieldKind(field.DatabaseType, field.DataKind))
                    {
                        this.messages.Report(UserWarning.InvalidFieldBackingColumnType, new Dictionary<string, string>
                        {
                            ["DatabaseColumn"] = info.ColumnName.Value,
                            ["DatabaseTable"] = field.Table.Id,
                            ["DatabaseType"] = field.DatabaseType.GetEnumMemberValue(),
                            ["Field"] = field.Display,
                            ["FieldKind"] = field.DataKind.ToString(),
                        });
                        continue;
                    }

                    // Reached when the declared type fits the kind, so a field flagged because the
                    // warehouse type misfits must differ from it and lands here; the raw warehouse
                    // string is reported as the actual type.
                    if (field.DatabaseType != dataType)
                    {
                        this.messages.Report(SystemError.InvalidFieldBackingColumnType, new Dictionary<string, string>
                        {
                            ["DatabaseColumn"] = info.ColumnName.Value,
                            ["DatabaseTable"] = field.Table.Id,
                            ["ExpectedDatabaseType"] = field.DatabaseType.GetEnumMemberValue(),
                            ["ActualDatabaseType"] = info.DataType,
                            ["FieldId"] = field.Id.ToString(),
                            ["FieldKind"] = field.DataKind.ToString(),
                        });
                    }
                }
            }

            return context.QmDetailsDto;
        }
    }
}

/*
 * For each process in the app model whose variation-deviation field is a plain column, builds a
 * transient warehouse table that pairs each value of that column with an integer drawn from a
 * sequence. It reports those fields as ordinal replacements through the base-class overrides. Each
 * mapping is built with three admin commands in a fixed order: create the sequence, fill the table
 * from it, then drop the sequence.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UiPath.ProcessMining.Core;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Execution;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public partial class StringToIntOptimizationMaterializationStepService : ReplaceWithIntegerFieldOptimizationMaterializationServiceStepBase
{
    private readonly IQueryExecutor _queryExecutor;

    public StringToIntOptimizationMaterializationStepService(IQueryExecutor queryExecutor, IAppModelProviderService appModelProviderService) 
        : base(queryExecutor, appModelProviderService)
    {
        _queryExecutor = queryExecutor;
    }

    /// <summary>
    /// Deferred iterator: nothing is built until the caller enumerates. Each replacement becomes
    /// one extra field attached to its source table's id.
    /// </summary>
    protected override IEnumerable<ExtraFieldDto> ConvertToExtraFields(IEnumerable<FieldReplacementInfo> replacements)
    {
        foreach (var replacement in replacements)
        {
            yield return new ExtraFieldDto(replacement.SourceTable.Id, replacement.NewFieldDto);
        }
    }

    /// <summary>
    /// Processes whose deviation is not a ColumnField are skipped. If none qualify, an empty list
    /// is returned. Mapping tables are created one process at a time, each awaited before the next.
    /// </summary>
    protected override async Task<IReadOnlyCollection<FieldReplacementInfo>> DetermineFieldsAndCreateMapping(AppModel application, CancellationToken cancellationToken)
    {
        var additionalOptimizations = new List<OrdinalFieldReplacementInfo>();
        
        foreach (var process in application.Processes)
        {
            if (process.VariationDeviations.Deviation is not ColumnField deviationField)
            {
                continue;
            }
            
            var replacement = new NominalFieldReplacement(deviationField);
            await CreateSequenceAndMappingTable(replacement, cancellationToken);
            additionalOptimizations.Add(new OrdinalFieldReplacementInfo(replacement.Field, replacement.MappingTable));
        }

        return additionalOptimizations;
    }

    protected override string GetViewName(Table table)
    {
        // For a table with id "cases", this yields QmPrefixed("int_string_mapped__cases").
        return QueryConstants.QmPrefixed("int_string_mapped__" + table.Id);
    }

    private async Task CreateSequenceAndMappingTable(NominalFieldReplacement replacement, CancellationToken cancellationToken)
    {
        // The sequence must exist before the table query below calls NextValue on it. Creating or
        // replacing it starts each mapping's numbering fresh.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(new CreateOrReplaceSequence(new SequenceName(replacement.SequenceName)), cancellationToken);
        // The CTE reads the replaced field from its source table, or a constant null if the helper
        // yields one, aliased as OriginalColumnName.
        var distinctValuesSubQuery = new InlineCommonTableExpression(new CteAlias(replacement.DistinctValuesSubQueryName),
            new SelectClause(new(),
                new ColumnExpression[]
                {
                    new(NonNullFields.ColumnReferenceOrConstantNull(replacement.Field), new ColumnAlias(OriginalColumnName))
                },
                new From(new TableName(replacement.Field.Table.Fqn))));
        
        // Each row from the CTE keeps its original value and takes the next sequence number as
        // MappedColumnName. The result is a transient column-store table under the replacement's
        // mapping-table name.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new CreateOrReplaceTableFromQuery(
                new TableName(replacement.MappingTable),
                new SelectClause(
                    null,
                    new ColumnExpression[]
                    {
                        new(new ColumnReference(replacement.DistinctValuesSubQueryName + '.' + OriginalColumnName), null),                    
                        new(new NextValue(new SequenceName(replacement.SequenceName)), new ColumnAlias(MappedColumnName))
                    },
                    new From(distinctValuesSubQuery)),
                ReplaceMode.Replace,
                TransientMode.Transient,
                IndexMode.ColumnStore),
            cancellationToken);
        
        // The sequence is dropped once the mapping table has been filled.
        await _queryExecutor.ExecuteWarehouseAdminCommandAsync(
            new DropSequence(new SequenceName(replacement.SequenceName)), 
            cancellationToken);
    }
}

/*
 * Keeps the obsolete case-average aggregate recognizable by its Aggregation value, but ToModel
 * always throws NotSupportedException, so no model can be built from it.
 */
#pragma warning disable SA1402

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record CaseAverageAggregateDto : AggregateDto
{
    public override AggregationFunction Aggregation => AggregationFunction.Obsolete__CaseAverage;

    public override Aggregate ToModel(IAppObjectResolver resolver) =>
        throw new NotSupportedException("The dedicated case-average aggregate has been replaced by an expression. See CaseAverageMigration.cs");
}

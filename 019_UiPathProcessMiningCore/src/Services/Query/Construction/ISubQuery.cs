using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// One step of a query being built: it exposes fields as columns and builds to a table source.
/// </summary>
public interface ISubQuery : IFieldMakeAvailable
{
    ITableSource Build();

    /// <summary>
    /// The column name a field takes in the output of a step: an ephemeral field keeps its
    /// reserved id (Metric.IdPrefix + key, IField.StackField ...), which Utilities.ResultKey reads
    /// back; any other field takes IField.IdPrefix before its id.
    /// </summary>
    static string Alias(IField field) => field is EphemeralField ? field.Id.Value : IField.IdPrefix + field.Id.Value;
}

public static class IFieldMakeAvailableExtensions
{
    /// <summary>Like TryMakeAvailable, but a field the step cannot supply throws.</summary>
    public static IExpression MakeAvailable(this IFieldMakeAvailable query, IField field)
        => query.TryMakeAvailable(field) ?? throw new InvalidOperationException($"Field '{field.Id}' is not available in {query.GetType().Name}");

    /// <summary>Like TryLookup, but a field the step does not hold throws.</summary>
    public static IExpression Lookup(this ISubQuery query, IField field)
        => (query as IFieldLookup)?.TryLookup(field) ?? throw new InvalidOperationException($"Field '{field.Id}' is not available in {query.GetType().Name}");

    /// <summary>
    /// The select of the outermost step, to run as the query itself.
    /// </summary>
    public static SelectClause BuildSelectClause(this ISubQuery query)
        => query.Build() is InlineCommonTableExpression { Select: SelectClause select }
            ? select
            : throw new InvalidOperationException($"{query.GetType().Name} does not build to a select");
}

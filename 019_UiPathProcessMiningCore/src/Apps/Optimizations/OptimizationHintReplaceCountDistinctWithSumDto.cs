using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

public record OptimizationHintReplaceCountDistinctWithSumDto() : OptimizationHintDto
{
    /// <summary>
    /// The type of optimization, used to select the correct optimizer & dto
    /// </summary>
    public override OptimizationType Type => OptimizationType.ReplaceCountDistinctWithSum;

    /// <summary>
    /// The field that is being replaced
    /// </summary>
    public FieldId OriginalArgument { get; set; }

    /// <summary>
    /// The field that replaces the original argument
    /// </summary>
    public FieldId ReplacementArgument { get; set; }

    /// <summary>
    /// The group by columns
    /// </summary>
    public HashSet<FieldId> GroupBy { get; init; } = [];

    /// <summary>
    /// A foreign key to join the original, distinct argument to the expression
    /// </summary>
    public FieldId? ForeignKey { get; set; }

    /// <summary>
    /// Resolves every referenced field against the app before building the model. The first missing
    /// field throws ProcessAppModelFieldNotFoundException, so no partial optimization is returned.
    /// </summary>
    public override OptimizationReplaceCountDistinctWithSum ToModel(AppModel application)
    {
        if (!application.ColumnFields().TryGetValue(OriginalArgument, out var originalArgumentColumnField))
        {
            throw new ProcessAppModelFieldNotFoundException(OriginalArgument);
        }

        if (!application.ColumnFields().TryGetValue(ReplacementArgument, out var replacementArgumentColumnField))
        {
            throw new ProcessAppModelFieldNotFoundException(ReplacementArgument);
        }

        foreach (var fieldId in GroupBy)
        {
            if (!application.Fields.ContainsKey(fieldId))
            {
                throw new ProcessAppModelFieldNotFoundException(fieldId);
            }
        }

        // Stays null when no ForeignKey is given. A key that is given but is not a column field
        // throws rather than being silently dropped.
        ColumnField? foreignKey = null;
        if (ForeignKey is not null && !application.ColumnFields().TryGetValue(ForeignKey.Value, out foreignKey))
        {
            throw new ProcessAppModelFieldNotFoundException(ForeignKey.Value);
        }

        var optimization = new OptimizationReplaceCountDistinctWithSum(
            originalArgumentColumnField,
            replacementArgumentColumnField,
            GroupBy.Select(name => application.ColumnFields()[name]).ToHashSet(),
            foreignKey);

        // Runs after construction because the tables come from the built optimization. The error
        // names the original argument as OptimizationField.
        application.TableGraph.VerifyNoUnscalableJoin(
            optimization.GetAllTables(),
            new BadProcessAppModelException(ErrorMessageKeys.OptimizationOnMoreThanOneNonCaseTable,
                new Dictionary<string, string>
                {
                    ["OptimizationField"] = optimization.OriginalArgument.DebugName
                }));
        return optimization;
    }
}

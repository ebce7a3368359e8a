using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

public record OptimizationReplacePrecomputedCalculatedFieldDto() : OptimizationHintDto
{
    /// <summary>
    /// The type of optimization, used to select the correct optimizer & dto
    /// </summary>
    public override OptimizationType Type => OptimizationType.ReplacePrecomputedCalculatedField;

    /// <summary>
    /// The hash of the precomputed field settings
    /// </summary>
    public required Hash SettingsHash { get; init; }

    /// <summary>
    /// The field that replaces the precomputed calculated field
    /// </summary>
    public required FieldId ReplacementFieldId { get; init; }

    /// <summary>
    /// SettingsHash is passed through as given. Only the replacement field is looked up.
    /// </summary>
    public override OptimizationReplacePrecomputedCalculatedField ToModel(AppModel application)
    {
        // Any field is accepted here, not only column fields as in the count-distinct hint.
        if (!application.Fields.TryGetValue(ReplacementFieldId, out var replacementField))
            throw new ProcessAppModelFieldNotFoundException(ReplacementFieldId);

        return new OptimizationReplacePrecomputedCalculatedField(SettingsHash, replacementField);
    }
}

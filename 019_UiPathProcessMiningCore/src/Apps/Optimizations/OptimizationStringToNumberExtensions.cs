/*
 * Finds the first string-to-number optimization whose original field has the same Id as the given
 * column and returns its replacement. Null input gives null; no match, or a non-column
 * replacement, gives the input field.
 */
using UiPath.ProcessMining.Core.Model.Queries.Expressions;

namespace UiPath.ProcessMining.Core.Apps.Optimizations;

public static class OptimizationStringToNumberExtensions
{
    public static ColumnField? ApplyOptimizationToField(this AppModel app, ColumnField? field)
    {
        if (field is null)
            return null;
        var optimization = app.Optimizations.OfType<OptimizationStringToNumber>().FirstOrDefault(o => o.OriginalField.Id == field!.Id);
        return optimization?.ReplacementField is ColumnField column ? column : field;
    }
}

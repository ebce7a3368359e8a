using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Must be called before TryLookup for fields that are not yet joined; returns null on failure.
/// </summary>
public interface IFieldMakeAvailable
{
    /// <summary>
    ///     Make the given field available to future calls of <see cref="IFieldLookup.TryLookup" />.
    /// </summary>
    IExpression? TryMakeAvailable(IField field);
}

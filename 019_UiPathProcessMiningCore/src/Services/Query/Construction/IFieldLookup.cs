using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Resolves fields to expressions inside a query being built.
/// </summary>
public interface IFieldLookup
{
    /// <summary>
    ///     Return a column-like expression that always represents the given field. This may create joins to
    ///     represent the field as if it was a column in the data model. Or the field may be a derived layout field and
    ///     its column masks a subquery.
    /// </summary>
    /// <returns>Expression representing the given field; <c>null</c> if the field cannot be located.</returns>
    IExpression? TryLookup(IField field);
}

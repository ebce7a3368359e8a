/*
 * State that expression validation reads: scope, table, table graph and an optional calculated
 * field. It also holds three init-only members that can be set only when the object is
 * initialized: disallowed fields, option flags and an optional RBAC filter.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Model.Queries;

public interface IValidationContext
{
    ExpressionScope ExpressionScope { get; }
    Table Table { get; }
    TableGraph TableGraph { get; }
    CalculatedField? CalculatedField { get; }

    ISet<IField> DisallowedFields { get; init; }

    ExpressionValidationOptions ValidationOptions { get; init; }

    CombineOrFilter? RbacFilter { get; init; }
}

/*
 * Works out an expression's data kind for an app. The request's expression is resolved against the
 * app's tables, then validated in a context built from the scope, the app's table graph, its rule
 * filters and the options. The data kind is returned only when no validation message is in the
 * error category. The overload without options passes ExpressionValidationOptions.None.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Utils;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Expression;

/// <summary>
/// Service for interacting with expressions.
/// </summary>
public record ExpressionService : IExpressionService
{
    /// <inheritdoc />
    public (DataKind? dataKind, IEnumerable<(ExpressionNode node, MessageDetails? error)> errorousNodes) ExpressionDataKind(
        AppModel app,
        ExpressionDataKindRequestDto request,
        ExpressionScope expressionScope
    )
        => ExpressionDataKind(app, request, expressionScope, ExpressionValidationOptions.None);

    public (DataKind? dataKind, IEnumerable<(ExpressionNode node, MessageDetails? error)> errorousNodes) ExpressionDataKind(
        AppModel app,
        ExpressionDataKindRequestDto request,
        ExpressionScope expressionScope,
        ExpressionValidationOptions validationOptions
    )
    {
        // Field references are resolved against all of the app's tables, whatever table the
        // request names.
        var expression = request.Expression.ToModel(AppObjectResolver.FromTables(app.Tables.Values));
        // A missing table name leaves Table null, but an unknown name throws BadRequestException.
        // Outside Aggregation scope, each process's case throughput, cycle and waiting time fields
        // are disallowed.
        var validationContext = new ValidationContext(expressionScope)
        {
            Table = request.Table is null
                ? null
                : app.Tables.TryGetValue(request.Table) ??
                  throw new BadRequestException(
                      ErrorMessageKeys.TableNotFound,
                      new Dictionary<string, string> { { "name", request.Table } }
                  ),
            TableGraph = app.TableGraph,
            DisallowedFields =
                expressionScope == ExpressionScope.Aggregation
                    ? new()
                    : app.Processes.SelectMany(
                        p => new IField[] { p.Cases.ThroughputTime, p.Cases.CycleTime, p.Cases.WaitingTime }
                    ).OfType<IField>().ToHashSet(),
            CalculatedField = null,
            ValidationOptions = validationOptions,
            RbacFilter = app.CombinedRuleFilters,
        };

        // The messages are materialised once, so they can be scanned and also returned.
        var dataResult = ExpressionValidation.ValidateTree(expression, validationContext).ToList();

        // Messages outside the error category still allow a data kind. The caller gets every
        // message either way.
        return !dataResult.Exists(message => message.Details.Key.GetEnumMessageCategory<ErrorMessageKeys>().IsError())
            ? (expression.DataKind, dataResult)
            : (null, dataResult);
    }
}

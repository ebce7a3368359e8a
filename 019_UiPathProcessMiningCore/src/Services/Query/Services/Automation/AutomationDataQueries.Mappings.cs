using UiPath.ProcessMining.Core.ExternalDatabaseStructure;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

/// <summary>
/// The CASE branches and id fallback the automation queries share.
/// </summary>
public static partial class AutomationDataQueries
{
    /// <summary>WHEN column = 'match' THEN 'label'.</summary>
    private static ConditionAndValue ConditionValueStringMapping(ExternalColumn column, string match, string label) =>
        new(new BooleanOperatorEqual(new ColumnReference(column), new ConstantText(match)), new ConstantText(label));

    /// <summary>WHEN column = number THEN 'label'.</summary>
    private static ConditionAndValue ConditionValueIntegerMapping(ExternalColumn column, long number, string label) =>
        new(new BooleanOperatorEqual(new ColumnReference(column), new ConstantInteger(number)), new ConstantText(label));

    /// <summary>WHEN MIN(column) = number THEN 'label', for grouped selects.</summary>
    private static ConditionAndValue ConditionValueIntegerMappingMinAggregate(ExternalColumn column, long number, string label) =>
        new(new BooleanOperatorEqual(new Min(new ColumnReference(column)), new ConstantInteger(number)), new ConstantText(label));

    /// <summary>The transaction id, or the operation id where the transaction id is null.</summary>
    private static IExpression GetTransactionIdBasedOnTransactionIdOrOperationId(ExternalColumn transactionId, ExternalColumn operationId) =>
        new Coalesce(new ColumnReference(transactionId), new ColumnReference(operationId));
}

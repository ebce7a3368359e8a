/*
 * Models a sum aggregate. Validation requires the argument to be numeric, percentage, currency or
 * duration data. When the aggregate is built into a query, the translated argument node is wrapped
 * in a Sum AST node. A field can be given directly and is wrapped in a FieldReference. Equality,
 * hashing and printing defer to the base record, and SumAggregate itself serves as the equality
 * contract.
 */
using System.Text;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Aggregates;

public record SumAggregate : Aggregate
{
    public SumAggregate(ExpressionNodeId? id, ExpressionNode expression, IEnumerable<Filter> filters) :
        base(id, expression, AggregationFunction.Sum, filters)
    {
    }

    public SumAggregate(ExpressionNodeId? id, IField field, IEnumerable<Filter> filters)
        : this(id, new FieldReference(ExpressionNodeId.New("virtual_sum_aggregate_argument"), field), filters)
    {
    }

    /// <summary>
    /// Repeated rows change a sum. For example, values 5 and 5 sum to 10, while the single distinct
    /// 5 gives 5.
    /// </summary>
    public override bool IsDuplicationInvariant() => false;

    /// <summary>
    /// Callers must allow for a null sum.
    /// </summary>
    public override bool MayReturnNull() => true;

    /// <summary>
    /// Keeps this aggregate's Id, so the result differs only in its argument and filters.
    /// </summary>
    public override Aggregate CreateAggregateOfType(ExpressionNode expression, IEnumerable<Filter> filters) =>
        new SumAggregate(Id, expression, filters);



    /// <summary>
    /// Adds the argument's data-kind check to the base validation findings. Each finding pairs the
    /// offending node with its message.
    /// </summary>
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context) =>
        Enumerable.Concat(base.Validate(context), this.CheckFunctionArguments(
            [(this, Name, new[] { DataKind.Numeric, DataKind.Percentage, DataKind.Currency, DataKind.Duration })]));

    /// <summary>
    /// The application, request and resolver are not used here, because the argument node arrives
    /// already translated.
    /// </summary>
    protected override IExpression ToAst(AppModel application, MetricDataRequest request, IExpression argumentNode,
        IAstExpressionResolver resolver)
        => new Sum(argumentNode);

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("SumAggregate");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder) => base.PrintMembers(builder);

    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// A SumAggregate never equals an instance of another aggregate type, even one with the same
    /// members.
    /// </summary>
    protected override Type EqualityContract => typeof(SumAggregate);

    public virtual bool Equals(SumAggregate other) => ReferenceEquals(this, other) || base.Equals(other);

    /// <summary>
    /// Copy constructor used by with-expressions.
    /// </summary>
    protected SumAggregate(SumAggregate original) : base(original)
    {
            
    }
}

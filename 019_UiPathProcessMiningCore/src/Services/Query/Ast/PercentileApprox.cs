/*
 * Represents an approximate percentile aggregate; IsAggregation always returns true. ToSql writes
 * the field before the percentile value, the reverse of the constructor order: if Field prints as
 * x and PercentileValue as 0.5, the text is APPROX_PERCENTILE(x, 0.5).
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Percentile Approx aggregate function.
/// </summary>
/// <param name="PercentileValue">The percentile value expression.</param>
/// <param name="Field">The field expression.</param>
public record class PercentileApprox(IExpression PercentileValue, IExpression Field) : Node, IFunction
{
    /// <inheritdoc/>
    public bool IsAggregation => true;

    /// <inheritdoc/>
    public sealed override SqlFragment ToSql()
        => new SqlFragment($"APPROX_PERCENTILE({Field}, {PercentileValue})");

    /// <inheritdoc/>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;
        var rewrittenPercentileValue = PercentileValue;
        if (PercentileValue is not null)
        {
            rewrittenPercentileValue = (IExpression)PercentileValue.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenPercentileValue, PercentileValue);
        }

        // The percentile value is rewritten before the field, so vf sees the children in
        // constructor order, not in the order ToSql prints them.
        var rewrittenField = Field;
        if (Field is not null)
        {
            rewrittenField = (IExpression)Field.HandleNode(vf);
            changed |= !ReferenceEquals(rewrittenField, Field);
        }

        // The rebuilt node is passed the arguments in constructor order, which ToSql then swaps
        // when printing.
        return vf(changed ? new PercentileApprox(rewrittenPercentileValue, rewrittenField) : this);
    }
}

/*
 * Two abstract record layers sit between OperatorDto and the concrete relational operator DTOs.
 * They add no data of their own. Each layer narrows ToModel so the model it yields is an
 * OperatorRelational, or an OperatorRelationalEquality for the second layer. Their equality,
 * hashing, printing and copy members defer to the base record, and each layer puts its own type
 * name in ToString.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using UiPath.ProcessMining.Core.Utils;
using UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Operators.Relational;

public abstract record OperatorRelationalDto : OperatorDto
{
    /// <summary>
    /// Covariant return lets callers holding a relational DTO get an OperatorRelational without a
    /// cast. Each concrete subclass does the conversion through the resolver.
    /// </summary>
    public abstract override OperatorRelational ToModel(IAppObjectResolver resolver);

    protected override Type EqualityContract => typeof(OperatorRelationalDto);

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append(nameof(OperatorRelationalDto));
        builder.Append(" { ");
        // A true result means members were written, so a space pads them before the closing brace.
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        return base.PrintMembers(builder);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public virtual bool Equals(OperatorRelationalDto? other)
    {
        // The reference check settles identical instances without walking the base comparison.
        return (object)this == other || (base.Equals(other));
    }

    /// <summary>
    /// Used by `with` copies. The attribute tells the compiler that copying from the original fills
    /// required members.
    /// </summary>
    [SetsRequiredMembers]
    protected OperatorRelationalDto(OperatorRelationalDto original)
        : base(original)
    {
    }

    protected OperatorRelationalDto()
    {
    }
}

public abstract record OperatorRelationalEqualityDto : OperatorRelationalDto
{
    /// <summary>
    /// Narrows the model type one step further.
    /// </summary>
    public abstract override OperatorRelationalEquality ToModel(IAppObjectResolver resolver);

    protected override Type EqualityContract => typeof(OperatorRelationalEqualityDto);

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append(nameof(OperatorRelationalEqualityDto));
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        return base.PrintMembers(builder);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public virtual bool Equals(OperatorRelationalEqualityDto? other)
    {
        return (object)this == other || (base.Equals(other));
    }

    [SetsRequiredMembers]
    protected OperatorRelationalEqualityDto(OperatorRelationalEqualityDto original)
        : base(original)
    {
    }

    protected OperatorRelationalEqualityDto()
    {
    }
}

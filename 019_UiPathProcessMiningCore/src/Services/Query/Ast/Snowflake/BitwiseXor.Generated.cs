/*
 * Models Snowflake's BITXOR(lhs, rhs) as an immutable record node holding two expression operands.
 * HandleNode visits Lhs, then Rhs, and passes either this instance or a rebuilt one to the
 * visitor, so rewrites apply from the leaves up. Equality and hashing depend on both operands in
 * their given order, matching the argument order in the generated SQL.
 */
#nullable enable

using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using OneOf;
using OneOf.Types;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Snowflake
{
    public record BitwiseXor :
        Node,
        IExpression,
        IGroupByExpression,
        System.IEquatable<BitwiseXor>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IExpression _lhs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IExpression _rhs;

        public BitwiseXor(IExpression Lhs, IExpression Rhs)
        {
            _lhs = Lhs;
            _rhs = Rhs;
        }

        protected override System.Type EqualityContract => typeof(BitwiseXor);

        public IExpression Lhs
        {
            get => _lhs;
            init => _lhs = value;
        }

        public IExpression Rhs
        {
            get => _rhs;
            init => _rhs = value;
        }

        /// <summary>
        /// Operands a and b render as BITXOR(a, b); their order is kept exactly as constructed.
        /// </summary>
        public sealed override SqlFragment ToSql() => new(
            $"BITXOR({Lhs}, {Rhs})");

        public override INode? HandleNode(System.Func<INode?, INode?> vf)
        {
            var changed = false;
            var _rewrittenLhs = Lhs;
            if (Lhs != null)
            {
                // A child that the visitor replaces with a non-IExpression node makes this cast
                // throw InvalidCastException.
                _rewrittenLhs = (IExpression?)Lhs.HandleNode(vf);
                changed = changed || !ReferenceEquals(_rewrittenLhs, Lhs);
            }

            var _rewrittenRhs = Rhs;
            if (Rhs != null)
            {
                _rewrittenRhs = (IExpression?)Rhs.HandleNode(vf);
                // The flag accumulates across both children, so a change in either one is enough
                // to trigger a rebuild.
                changed = changed || !ReferenceEquals(_rewrittenRhs, Rhs);
            }

            // When neither child changed, the visitor receives this same instance rather than a
            // copy.
            return vf(changed
                ? new BitwiseXor(_rewrittenLhs!, _rewrittenRhs!)
                : this);
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("BitwiseXor");
            builder.Append(" { ");
            if (PrintMembers(builder)) builder.Append(' ');
            builder.Append('}');
            return builder.ToString();
        }

        /// <summary>
        /// The base members, if any are printed, come first and are followed by a comma before Lhs.
        /// </summary>
        protected override bool PrintMembers(StringBuilder builder)
        {
            if (base.PrintMembers(builder)) builder.Append(", ");
            builder.Append("Lhs = ");
            builder.Append(Lhs);
            builder.Append(", Rhs = ");
            builder.Append(Rhs);
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<IExpression>.Default.GetHashCode(_lhs);
                // Unchecked arithmetic lets the running hash overflow and wrap around without
                // throwing.
                hashCode = hashCode * -1521134295 + EqualityComparer<IExpression>.Default.GetHashCode(_rhs);
                return hashCode;
            }
        }

        public virtual bool Equals(BitwiseXor? other)
        {
            // Operands are compared in position, so BITXOR(a, b) and BITXOR(b, a) are unequal even
            // though the operation is symmetric.
            return ReferenceEquals(this, other) || (base.Equals(other!) && EqualityComparer<IExpression>.Default.Equals(_lhs, other!._lhs) && EqualityComparer<IExpression>.Default.Equals(_rhs, other._rhs));
        }

        protected BitwiseXor(BitwiseXor original) : base(original)
        {
            this._lhs = original._lhs;
            this._rhs = original._rhs;
        }

        /// <summary>
        /// Outputs the operands in constructor order, so var (l, r) = node gives l as Lhs and r as
        /// Rhs.
        /// </summary>
        public void Deconstruct(out IExpression Lhs, out IExpression Rhs)
        {
            Lhs = this.Lhs;
            Rhs = this.Rhs;
        }
    }
}

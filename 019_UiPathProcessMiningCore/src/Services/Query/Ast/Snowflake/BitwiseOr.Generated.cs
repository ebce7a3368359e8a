/*
 * Models Snowflake's BITOR(lhs, rhs) as an immutable record node with two expression operands.
 * HandleNode rewrites Lhs and then Rhs, each bottom-up, and calls the visitor once on the
 * resulting node; the node is rebuilt only if either child came back as a different reference.
 * Operand order is kept everywhere: it fixes the SQL argument order, the hash and the equality
 * check.
 */
#nullable enable

using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using OneOf;
using OneOf.Types;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Snowflake
{
    public record BitwiseOr :
        Node,
        IExpression,
        IGroupByExpression,
        System.IEquatable<BitwiseOr>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IExpression _lhs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IExpression _rhs;

        public BitwiseOr(IExpression Lhs, IExpression Rhs)
        {
            _lhs = Lhs;
            _rhs = Rhs;
        }

        protected override System.Type EqualityContract => typeof(BitwiseOr);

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
        /// Renders the operands as function arguments in order: operands a and b give BITOR(a, b).
        /// </summary>
        public sealed override SqlFragment ToSql() => new(
            $"BITOR({Lhs}, {Rhs})");

        public override INode? HandleNode(System.Func<INode?, INode?> vf)
        {
            var changed = false;
            var _rewrittenLhs = Lhs;
            if (Lhs != null)
            {
                // The whole left subtree is visited before the right one, so a visitor that keeps
                // state sees left-side nodes first.
                _rewrittenLhs = (IExpression?)Lhs.HandleNode(vf);
                changed = changed || !ReferenceEquals(_rewrittenLhs, Lhs);
            }

            var _rewrittenRhs = Rhs;
            if (Rhs != null)
            {
                _rewrittenRhs = (IExpression?)Rhs.HandleNode(vf);
                changed = changed || !ReferenceEquals(_rewrittenRhs, Rhs);
            }

            // If only Rhs changed, the rebuilt node still holds the original Lhs reference,
            // because _rewrittenLhs started as Lhs.
            return vf(changed
                ? new BitwiseOr(_rewrittenLhs!, _rewrittenRhs!)
                : this);
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("BitwiseOr");
            builder.Append(" { ");
            if (PrintMembers(builder)) builder.Append(' ');
            builder.Append('}');
            return builder.ToString();
        }

        /// <summary>
        /// Always returns true, which makes ToString add a space before the closing brace, giving
        /// BitwiseOr { Lhs = a, Rhs = b }.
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
                // Each field is folded in by multiplying the running hash by -1521134295 with
                // wrap-around, so swapping Lhs and Rhs generally gives a different hash.
                hashCode = hashCode * -1521134295 + EqualityComparer<IExpression>.Default.GetHashCode(_lhs);
                hashCode = hashCode * -1521134295 + EqualityComparer<IExpression>.Default.GetHashCode(_rhs);
                return hashCode;
            }
        }

        public virtual bool Equals(BitwiseOr? other)
        {
            // The && chain stops at the first mismatch; other is dereferenced only after
            // base.Equals has succeeded.
            return ReferenceEquals(this, other) || (base.Equals(other!) && EqualityComparer<IExpression>.Default.Equals(_lhs, other!._lhs) && EqualityComparer<IExpression>.Default.Equals(_rhs, other._rhs));
        }

        /// <summary>
        /// Used when cloning for with-expressions; both operand references are shared with the
        /// original.
        /// </summary>
        protected BitwiseOr(BitwiseOr original) : base(original)
        {
            this._lhs = original._lhs;
            this._rhs = original._rhs;
        }

        /// <summary>
        /// Enables positional patterns such as node is BitwiseOr(var l, var r).
        /// </summary>
        public void Deconstruct(out IExpression Lhs, out IExpression Rhs)
        {
            Lhs = this.Lhs;
            Rhs = this.Rhs;
        }
    }
}

/*
 * Represents a Snowflake bitwise NOT of one expression as an immutable syntax-tree node that
 * renders as BITNOT(...). HandleNode walks the argument first and then hands this node, or a
 * rebuilt copy, to the visitor, so rewrites run bottom-up. Equality, hashing and printing follow
 * record rules and cover the single argument.
 */
#nullable enable

using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using OneOf;
using OneOf.Types;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Snowflake
{
    public record BitwiseNot :
        Node,
        IExpression,
        IGroupByExpression,
        System.IEquatable<BitwiseNot>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IExpression _argument;

        public BitwiseNot(IExpression Argument)
        {
            _argument = Argument;
        }

        protected override System.Type EqualityContract => typeof(BitwiseNot);

        public IExpression Argument
        {
            get => _argument;
            init => _argument = value;
        }

        /// <summary>
        /// The argument is interpolated inside the function call, so BITNOT's own parentheses
        /// delimit it and no extra grouping is added.
        /// </summary>
        public sealed override SqlFragment ToSql() => new(
            $"BITNOT({Argument})");

        public override INode? HandleNode(System.Func<INode?, INode?> vf)
        {
            var changed = false;
            var _rewrittenArgument = Argument;
            if (Argument != null)
            {
                // If the visitor turns the argument into a node that does not implement
                // IExpression, this cast throws InvalidCastException.
                _rewrittenArgument = (IExpression?)Argument.HandleNode(vf);
                changed = changed || !ReferenceEquals(_rewrittenArgument, Argument);
            }

            // A new node is built only when the child reference changed, so an untouched subtree
            // keeps its identity and a caller can detect that nothing was rewritten with
            // ReferenceEquals.
            return vf(changed
                ? new BitwiseNot(_rewrittenArgument!)
                : this);
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("BitwiseNot");
            builder.Append(" { ");
            if (PrintMembers(builder)) builder.Append(' ');
            builder.Append('}');
            return builder.ToString();
        }

        protected override bool PrintMembers(StringBuilder builder)
        {
            if (base.PrintMembers(builder)) builder.Append(", ");
            builder.Append("Argument = ");
            builder.Append(Argument);
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                // Unchecked lets the multiplication wrap on overflow instead of throwing.
                hashCode = hashCode * -1521134295 + EqualityComparer<IExpression>.Default.GetHashCode(_argument);
                return hashCode;
            }
        }

        public virtual bool Equals(BitwiseNot? other)
        {
            // The EqualityContract override makes the record equality check reject other node
            // types, so a BitwiseNot never equals a different node class holding the same
            // argument.
            return ReferenceEquals(this, other) || (base.Equals(other!) && EqualityComparer<IExpression>.Default.Equals(_argument, other!._argument));
        }

        /// <summary>
        /// With-expressions clone through this constructor; it copies the argument reference, so
        /// the clone shares the same child node.
        /// </summary>
        protected BitwiseNot(BitwiseNot original) : base(original)
        {
            this._argument = original._argument;
        }

        public void Deconstruct(out IExpression Argument)
        {
            Argument = this.Argument;
        }
    }
}

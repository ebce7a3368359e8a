/*
 * Models a lateral join between two table sources, rendered as "lhs INNER JOIN LATERAL rhs" for
 * Snowflake. Only ApplyType.Inner maps to SQL; any other value is accepted by the constructor and
 * init accessor but makes ToSql throw. HandleNode rewrites Lhs and then Rhs bottom-up, carries
 * ApplyType over unchanged, and passes the current or rebuilt node to the visitor. Equality and
 * hashing cover both sources and the apply type.
 */
#nullable enable

using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using OneOf;
using OneOf.Types;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Snowflake
{
    public record TableSourceJoinLateral :
        Node,
        ITableSource,
        System.IEquatable<TableSourceJoinLateral>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITableSource _lhs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITableSource _rhs;

        /// <summary>
        /// Its value is checked only when SQL is generated, not when the node is built or copied
        /// with a with-expression.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ApplyType _applyType;

        public TableSourceJoinLateral(ITableSource Lhs, ITableSource Rhs, ApplyType ApplyType)
        {
            _lhs = Lhs;
            _rhs = Rhs;
            _applyType = ApplyType;
        }

        protected override System.Type EqualityContract => typeof(TableSourceJoinLateral);

        public ITableSource Lhs
        {
            get => _lhs;
            init => _lhs = value;
        }

        public ITableSource Rhs
        {
            get => _rhs;
            init => _rhs = value;
        }

        public ApplyType ApplyType
        {
            get => _applyType;
            init => _applyType = value;
        }

        /// <summary>
        /// Parts are joined with single spaces and no parentheses: sources t1 and t2 with Inner
        /// give t1 INNER JOIN LATERAL t2.
        /// </summary>
        public sealed override SqlFragment ToSql() => new($"{Lhs} {GetApplyFragment(ApplyType)} {Rhs}");

        /// <summary>
        /// The exception carries the offending value, so a failure shows which ApplyType reached
        /// SQL generation.
        /// </summary>
        private static SqlFragment GetApplyFragment(ApplyType applyType) =>
            applyType switch
            {
                ApplyType.Inner => new("INNER JOIN LATERAL"),
                _ => throw new System.ArgumentOutOfRangeException(nameof(applyType), applyType, "Unknown join lateral type"),
            };

        public override INode? HandleNode(System.Func<INode?, INode?> vf)
        {
            var changed = false;
            var _rewrittenLhs = Lhs;
            if (Lhs != null)
            {
                // If the visitor turns a child into a node that is not an ITableSource, this cast
                // throws InvalidCastException.
                _rewrittenLhs = (ITableSource?)Lhs.HandleNode(vf);
                changed = changed || !ReferenceEquals(_rewrittenLhs, Lhs);
            }

            var _rewrittenRhs = Rhs;
            if (Rhs != null)
            {
                _rewrittenRhs = (ITableSource?)Rhs.HandleNode(vf);
                changed = changed || !ReferenceEquals(_rewrittenRhs, Rhs);
            }

            // ApplyType is a plain enum with no children, so it is copied rather than visited and
            // never by itself causes a rebuild.
            var _rewrittenApplyType = ApplyType;

            // Untouched subtrees keep their original instances; a rebuild happens only when Lhs or
            // Rhs came back as a different reference.
            return vf(changed
                ? new TableSourceJoinLateral(_rewrittenLhs!, _rewrittenRhs!, _rewrittenApplyType)
                : this);
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("TableSourceJoinLateral");
            builder.Append(" { ");
            if (PrintMembers(builder)) builder.Append(' ');
            builder.Append('}');
            return builder.ToString();
        }

        protected override bool PrintMembers(StringBuilder builder)
        {
            if (base.PrintMembers(builder)) builder.Append(", ");
            builder.Append("Lhs = ");
            builder.Append(Lhs);
            builder.Append(", Rhs = ");
            builder.Append(Rhs);
            builder.Append(", ApplyType = ");
            // The enum is printed by name, e.g. ApplyType = Inner.
            builder.Append(ApplyType.ToString());
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<ITableSource>.Default.GetHashCode(_lhs);
                hashCode = hashCode * -1521134295 + EqualityComparer<ITableSource>.Default.GetHashCode(_rhs);
                // The apply type is folded in last, so two joins that differ only in apply type
                // usually hash differently.
                hashCode = hashCode * -1521134295 + EqualityComparer<ApplyType>.Default.GetHashCode(_applyType);
                return hashCode;
            }
        }

        public virtual bool Equals(TableSourceJoinLateral? other)
        {
            // All three fields must match, compared left to right with short-circuiting after
            // base.Equals.
            return ReferenceEquals(this, other) || (base.Equals(other!) && EqualityComparer<ITableSource>.Default.Equals(_lhs, other!._lhs) && EqualityComparer<ITableSource>.Default.Equals(_rhs, other._rhs) && EqualityComparer<ApplyType>.Default.Equals(_applyType, other._applyType));
        }

        /// <summary>
        /// With-expressions clone through this constructor; both source references and the apply
        /// type are copied as-is.
        /// </summary>
        protected TableSourceJoinLateral(TableSourceJoinLateral original) : base(original)
        {
            this._lhs = original._lhs;
            this._rhs = original._rhs;
            this._applyType = original._applyType;
        }

        /// <summary>
        /// Outputs values in constructor order, so var (l, r, t) = join yields Lhs, Rhs and
        /// ApplyType.
        /// </summary>
        public void Deconstruct(out ITableSource Lhs, out ITableSource Rhs, out ApplyType ApplyType)
        {
            Lhs = this.Lhs;
            Rhs = this.Rhs;
            ApplyType = this.ApplyType;
        }
    }
}

/*
 * Describes Snowflake's text column type as an immutable node with an optional length limit,
 * rendering as NVARCHAR or NVARCHAR(n). It reports DbType.String as its representative database
 * type whatever the limit. HandleNode visits the limit first when there is one, then gives the
 * visitor this node or a rebuilt one.
 */
#nullable enable

using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using OneOf;
using OneOf.Types;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.Snowflake
{
    public record DataTypeText :
        Node,
        INodeDataType,
        System.IEquatable<DataTypeText>
    {
        /// <summary>
        /// Null means no explicit length; ToSql then leaves out the parentheses.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ConstantInteger? _limit;

        public DataTypeText(ConstantInteger? Limit)
        {
            _limit = Limit;
        }

        protected override System.Type EqualityContract => typeof(DataTypeText);

        public ConstantInteger? Limit
        {
            get => _limit;
            init => _limit = value;
        }

        /// <summary>
        /// A fixed value rather than a stored field, so it is printed by PrintMembers but takes no
        /// part in equality or hashing.
        /// </summary>
        public System.Data.DbType RepresentativeDatabaseType
        {
            get => System.Data.DbType.String;
        }

        /// <summary>
        /// A limit rendering as 256 gives NVARCHAR(256); a null limit gives plain NVARCHAR.
        /// </summary>
        public sealed override SqlFragment ToSql() => Limit is not null 
        ? new($"NVARCHAR({Limit})") 
        : new("NVARCHAR");

        public override INode? HandleNode(System.Func<INode?, INode?> vf)
        {
            var changed = false;
            var _rewrittenLimit = Limit;
            if (Limit != null)
            {
                _rewrittenLimit = (ConstantInteger?)Limit.HandleNode(vf);
                // Uses != rather than ReferenceEquals, so whether a value-equal replacement counts
                // as a change depends on ConstantInteger's equality operator.
                changed = changed || _rewrittenLimit != Limit;
            }

            // With a null Limit nothing is visited, and the visitor receives this node unchanged.
            return vf(changed
                ? new DataTypeText(_rewrittenLimit)
                : this);
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("DataTypeText");
            builder.Append(" { ");
            if (PrintMembers(builder)) builder.Append(' ');
            builder.Append('}');
            return builder.ToString();
        }

        protected override bool PrintMembers(StringBuilder builder)
        {
            if (base.PrintMembers(builder)) builder.Append(", ");
            builder.Append("Limit = ");
            builder.Append(Limit);
            builder.Append(", RepresentativeDatabaseType = ");
            builder.Append(RepresentativeDatabaseType.ToString());
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                // The default comparer hashes a null limit as 0, so every unlimited DataTypeText
                // adds the same contribution to the hash.
                hashCode = hashCode * -1521134295 + EqualityComparer<ConstantInteger?>.Default.GetHashCode(_limit!);
                return hashCode;
            }
        }

        public virtual bool Equals(DataTypeText? other)
        {
            // Two nodes with null limits compare equal; a null limit never equals a non-null one.
            return ReferenceEquals(this, other) || (base.Equals(other!) && EqualityComparer<ConstantInteger?>.Default.Equals(_limit, other!._limit));
        }

        protected DataTypeText(DataTypeText original) : base(original)
        {
            this._limit = original._limit;
        }

        public void Deconstruct(out ConstantInteger? Limit)
        {
            Limit = this.Limit;
        }
    }

}

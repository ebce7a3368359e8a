using System;
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction
{
    public record UnionSourceEntry : UnionSourceEntryBase
    {
        /// <summary>The <see cref="UnionSourceEntry" /> instance is immutable. Treat it as a value type.</summary>
        /// <remarks>Always use the copy-, with- and target-typed new-expression to construct initially.</remarks>
        public UnionSourceEntry(ISubQuery Input, HashSet<IField>? NullFields = null)
        {
            this.Input = Input;
            this.NullFields = NullFields;
        }
        public override ISubQuery Input { get; init; }
        public HashSet<IField>? NullFields { get; init; }

        /// <summary>
        /// A field listed in NullFields yields a NULL constant, so this union input contributes
        /// NULL for that column. With a null set, no field is replaced.
        /// </summary>
        public override IExpression TryGetFieldRef(IField f)
        {
            HashSet<IField>? nullFields = NullFields;
            // Membership follows the set's equality for IField.
            if (nullFields != null && nullFields.Contains(f))
            {
                return new ConstantNull();
            }

            return MakeAvailableInInput(f);
        }
    }
}

/*
 * Wraps an input sub-query in an inline common table expression that groups its rows by the given
 * fields and exposes other fields as aggregated any-value columns. TryMakeAvailable adds those
 * columns one at a time, and Build emits only the columns registered so far, so fields must be
 * requested before Build.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction
{
    /// <summary>
    /// Select any value of the given fields by the default group bys.
    /// </summary>
    public class AnyValueSubQuery : ISubQuery
    {
        private readonly ISubQuery _input;
        private readonly CteAlias _alias = new(QueryConstants.ReservedName(nameof(AnyValueSubQuery)));
        private readonly List<IExpression> _groupBysForDeduplication = [];
        private readonly CustomExpressionFieldBuilder _extraFields;

        public AnyValueSubQuery(ISubQuery input, IEnumerable<Apps.IField> groupBys)
        {
            _input = input;
            // The group-by fields are resolved against the input when the object is constructed,
            // so the input must be able to provide each of them.
            _groupBysForDeduplication = [.. groupBys.Select(input.MakeAvailable)];
            _extraFields = new(_alias);
        }

        /// <inheritdoc cref="ISubQuery.Build" />
        public ITableSource Build()
        {
            var input = _input.Build();

            return new InlineCommonTableExpression(
                _alias,
                new SelectClause(
                    null, // Distinct,
                    [.. _extraFields.Columns],
                    new From(input),
                    null,
                    new GroupBy(_groupBysForDeduplication)
                )
            );
        }

        public IExpression TryMakeAvailable(Apps.IField field)
        {
            // A repeated request for the same field reuses its column instead of adding a
            // duplicate.
            var existing = _extraFields.TryLookup(field);
            if (existing is not null)
            {
                return existing;
            }
            else
            {
                // A null result here means the input cannot supply the field, and that null is
                // passed on to the caller.
                var inputExpression = _input.TryMakeAvailable(field);
                if (inputExpression is not null)
                {
                    // Ephemeral fields and non-boolean fields use Any; only non-ephemeral boolean
                    // fields use AnyBoolean.
                    IExpression aggregatedExp = field is EphemeralField || field.DataKind != Apps.DataKind.Boolean ? new Any(inputExpression) : new AnyBoolean(inputExpression);
                    return _extraFields.MakeAvailable(field, aggregatedExp);
                }
                else
                    return null;
            }
        }
    }
}

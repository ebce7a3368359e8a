/*
 * Exposes a table definition's effective WHERE clause to scripts as a read-only value captured
 * once at construction.
 */
using System;
using Wellano.Extractors.Table;

namespace Wellano.Runtime
{
    internal class TableExtractionScriptingFields
    {
        public string WhereClause { get; }

        public TableExtractionScriptingFields(TableExtractionDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            WhereClause = definition.EffectiveWhereClause;
        }
    }
}

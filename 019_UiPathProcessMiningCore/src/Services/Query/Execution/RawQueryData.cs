/*
 * Immutable record pairing a query's command text with its named parameter values.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Execution
{
    public record RawQueryData(
        string CommandText,
        IEnumerable<NamedParameterValue> Parameters);
}

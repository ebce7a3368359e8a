/*
 * String run parameter with a list of selectable values; TryParse accepts any string without
 * checking it against Values, and a null input becomes an empty string.
 */
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Connections.Parameters;

public sealed class RunParameterList : RunParameterBase<string>
{
    public RunParameterList(string name, string description, string propertyName, string defaultValue, IEnumerable<string> values)
        : base(name, description, propertyName, defaultValue)
    {
        this.Values = values;
    }

    public override string Type => "List";

    public IEnumerable<string> Values { get; }

    public override bool TryParse(string s)
    {
        Value = s ?? string.Empty;
        return true;
    }

    public override RuntimeParameter AsRuntimeParameter()
    {
        string name = Name;
        // Exposed to the runtime as a list parameter under the same name.
        return new ListRuntimeParameter(name);
    }
}

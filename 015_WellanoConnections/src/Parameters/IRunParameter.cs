/*
 * Run parameter contract: name, type label, description and value, with parsing from text, reset,
 * variable replacement, property override on an object, and conversion to a RuntimeParameter.
 */
using Wellano.Extractors.Common;

namespace Wellano.Connections.Parameters
{
    public interface IRunParameter
    {
        string Name { get; }
        string Type { get; }
        string Description { get; }
        object? Value { get; }

        bool TryParse(string? s);
        void ResetToDefault();
        string ReplaceVariable(string value);
        void OverrideProperty(object instance);
        RuntimeParameter AsRuntimeParameter();
    }
}

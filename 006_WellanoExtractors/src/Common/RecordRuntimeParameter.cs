/*
 * Represents a record parameter as a named group of child parameters kept in a
 * ComplexRuntimeParameterSet. Both Add and ReadJson set each child's Parent to this record, so the
 * children's full names include the record's name. JSON reading and writing are delegated entirely
 * to the set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Wellano.Json;

namespace Wellano.Extractors.Common;

[DebuggerDisplay("Name {Name}")]
public sealed partial class RecordRuntimeParameter : RuntimeParameter, IComplexRuntimeParameterSet, IEnumerable<RuntimeParameter>
{
    public override string TypeDescription => "Record";

    private readonly ComplexRuntimeParameterSet elements = new();

    public RuntimeParameter this[string name] => elements[name];

    public RecordRuntimeParameter() { }

    public RecordRuntimeParameter(in string name, in string description) : base(name, description) { }

    public RecordRuntimeParameter(in string name) : this(name, string.Empty) { }

    public IEnumerator<RuntimeParameter> GetEnumerator() => elements.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Add(RuntimeParameter parameter)
    {
        // Rejects this record itself, or any of its ancestors, before the child is stored.
        ThrowOnInfiniteRecursion(parameter);
        elements.Add(parameter);

        parameter.Parent = this;
    }

    public bool TryGetValue(string name, out RuntimeParameter? runtimeParameter) => elements.TryGetValue(name, out runtimeParameter);

    public override bool ReadJson(JsonReader reader)
    {
        if (!elements.ReadJson(reader))
            return false;

        // Children created by the set's reader are linked to this record only after reading
        // succeeds.
        foreach (var param in elements)
        {
            param.Parent = this;
        }
        return true;
    }

    public override void WriteJson(JsonWriter writer) => elements.WriteJson(writer);
}

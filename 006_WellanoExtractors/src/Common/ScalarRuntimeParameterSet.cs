/*
 * Keeps scalar parameters in a NamedList with unique names and serialises them as one JSON object
 * whose property names are the parameter names. Add enforces the uniqueness, and NewScalar picks
 * the first free generated name. Reading builds each parameter from its property and adds it
 * through the same uniqueness check. The deep copy adds a deep copy of each member to a new set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Extractors.Common;

public sealed class ScalarRuntimeParameterSet : JsonSerializableObject, IDeepCopyable, ICollection<ScalarRuntimeParameter>
{
    private readonly NamedList<ScalarRuntimeParameter> parameters = new();

    public int Count => parameters.Count;

    public bool IsReadOnly => false;

    public ScalarRuntimeParameterSet() { }

    public object ObjectCopyDeep()
    {
        ScalarRuntimeParameterSet copy = new();
        foreach (var parameter in parameters)
        {
            copy.Add(parameter.CopyDeep());
        }
        return copy;
    }

    public IEnumerator<ScalarRuntimeParameter> GetEnumerator() => parameters.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Add(ScalarRuntimeParameter parameter)
    {
        if (parameter is null)
        {
            throw new ArgumentNullException(nameof(parameter));
        }

        // Duplicate names are refused so that name lookups stay unambiguous. How names are
        // compared is decided by NamedList.TryGetIndex.
        if (parameters.TryGetIndex(parameter.Name, out _))
        {
            throw new ArgumentException("A parameter with the same name has already been added");
        }

        parameters.Add(parameter);
    }

    /// <summary>
    /// A null or empty name is never reported as present.
    /// </summary>
    public bool Contains(string name) => !string.IsNullOrEmpty(name) && parameters.TryGetIndex(name, out _);

    public bool Contains(ScalarRuntimeParameter item) => Contains(item.Name);

    /// <summary>
    /// Copying into an array is not offered; callers enumerate instead.
    /// </summary>
    public void CopyTo(ScalarRuntimeParameter[] array, int arrayIndex) => throw new NotSupportedException();

    public bool Remove(ScalarRuntimeParameter parameter) => parameter != null && parameters.Remove(parameter);

    /// <summary>
    /// Non-scalar parameters are never members, so removing one returns false.
    /// </summary>
    public bool Remove(RuntimeParameter parameter) => parameter is ScalarRuntimeParameter scalarParameter && Remove(scalarParameter);

    public void Clear() => parameters.Clear();

    public bool TryGetValue(string name, out ScalarRuntimeParameter? runtimeParameter)
    {
        if (parameters.TryGetIndex(name, out _))
        {
            runtimeParameter = parameters[name];
            return true;
        }

        runtimeParameter = null;
        return false;
    }

    public ScalarRuntimeParameter NewScalar()
    {
        int index = 0;
        // Tries Parameter0, Parameter1 and so on until a name is free. For example, with
        // Parameter0 and Parameter2 taken, it returns Parameter1.
        while (parameters.TryGetIndex($"Parameter{index}", out _))
        {
            index++;
        }

        var parameter = new ScalarRuntimeParameter($"Parameter{index}", RuntimeParameterType.String);
        Add(parameter);
        return parameter;
    }

    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        // The JSON property name becomes the parameter name. A value that does not start an object
        // is skipped, and a repeated name throws in Add.
        var parameter = new ScalarRuntimeParameter(member);
        if (!parameter.ReadJson(reader))
        {
            return;
        }

        Add(parameter);
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        foreach (var parameter in parameters)
        {
            writer.Write(parameter.Name, parameter);
        }
    }
}

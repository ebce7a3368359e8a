using System;
using System.Linq;
using Wellano.Json;
using Wellano.Common;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Wellano.Extractors.Common;

/// <summary>
/// Helper class to simplify the process of serializing a collection of NamedElement objects.
/// </summary>
/// <typeparam name="T"></typeparam>
public sealed class NamedListSerializer<T> : JsonSerializableObject where T: IJsonSerializable, IHasName
{
    private readonly NamedList<T> elements;
    /// <summary>
    /// The single-argument constructor keeps this default. Writing never calls it, but reading a
    /// member that is not already in elements throws.
    /// </summary>
    private readonly Func<T> createInstance = () => throw new InvalidOperationException("Cannot create instances when serialization helper is in write mode. Use the createInstance constructor");

    /// <summary>
    /// Creates a new helper instance.
    /// </summary>
    /// <param name="elements">Collection to read elements from and to write elements to. Must not be <c>null</c>.</param>
    public NamedListSerializer(NamedList<T> elements)
    {
        this.elements = elements ?? throw new ArgumentNullException(nameof(elements));
    }

    /// <summary>
    /// Creates a new helper instance.
    /// </summary>
    /// <param name="elements">Collection to read elements from and to write elements to. Must not be <c>null</c>.</param>
    /// <param name="createInstance">Function to create new instances of the standard type. Must not be <c>null</c>.</param>
    public NamedListSerializer(NamedList<T> elements, Func<T> createInstance) : this(elements)
    {
        this.createInstance = createInstance;
    }

    /// <summary>
    /// Reads JSON along the data contract.
    /// </summary>
    /// <param name="reader">The reader to read the JSON from.</param>
    /// <param name="member">The name of the member to parse.</param>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        // An entry with the same name is updated in place. An unknown name creates a new instance
        // named after the JSON property, so property keys double as parameter names.
        if (elements.TryGetValue(member, out var parameter) == false)
        {
            parameter = createInstance();
            parameter.Name = member;
            elements.Add(parameter);
        }

        parameter.ReadJson(reader);
    }

    /// <summary>
    /// Writes JSON along the data contract.
    /// </summary>
    /// <param name="writer">The writer to write the JSON to. May not be <c>null</c>.</param>
    public override void WriteJsonFields(JsonWriter writer)
    {
        foreach (var parameter in elements)
        {
            // Each element is written under its Name. On reading, a repeated key merges into the
            // same instance.
            writer.Write(parameter.Name, parameter);
        }
    }
}

/// <summary>
/// Implements a collection of <see cref="RuntimeParameter"/> instances.
/// </summary>
public sealed class ComplexRuntimeParameterSet : JsonSerializableObject, IDeepCopyable, IComplexRuntimeParameterSet, ICollection<RuntimeParameter>, IReadOnlyCollection<RuntimeParameter>
{
    /// <summary>
    /// The number of elements contained in <see cref="ScalarRuntimeParameters"/> and <see cref="ListParameters"/>.
    /// </summary>
    public int Count => ScalarRuntimeParameters.Count + recordParameters.Count + ListParameters.Count;

    /// <summary>
    /// Gets a value indicating if the <see cref="ICollection{T}" /> is read-only.
    /// </summary>
    /// <returns>true if the <see cref="ICollection{T}" /> is read-only; otherwise, false.</returns>
    public bool IsReadOnly => false;

    /// <summary>
    /// List of simple types as optional parameters.
    /// </summary>
    public ScalarRuntimeParameterSet ScalarRuntimeParameters { get; } = new ScalarRuntimeParameterSet();

    /// <summary>
    /// List of complex parameters.
    /// </summary>
    public NamedList<ListRuntimeParameter> ListParameters { get; } = new NamedList<ListRuntimeParameter>();

    /// <summary>
    /// List of complex parameters.
    /// </summary>
    private readonly NamedList<RecordRuntimeParameter> recordParameters = new NamedList<RecordRuntimeParameter>();

    public ComplexRuntimeParameterSet() { }

    /// <summary>
    /// A null argument becomes an empty set. A non-null set is used as is, not copied, so changes
    /// through either reference are visible in both.
    /// </summary>
    public ComplexRuntimeParameterSet(ScalarRuntimeParameterSet scalarRuntimeParameterSet)
    {
        ScalarRuntimeParameters = scalarRuntimeParameterSet ?? new ScalarRuntimeParameterSet();
    }

    /// <summary>
    /// Deep copy of all three groups, in the same order as Count and enumeration: scalar, record,
    /// list.
    /// </summary>
    private ComplexRuntimeParameterSet(ComplexRuntimeParameterSet template)
    {
        ScalarRuntimeParameters = template.ScalarRuntimeParameters.CopyDeep();
        recordParameters = template.recordParameters.CopyDeep();
        ListParameters = template.ListParameters.CopyDeep();
    }

    /// <summary>
    /// IDeepCopyable returns object. The typed CopyDeep extension casts it back to
    /// ComplexRuntimeParameterSet.
    /// </summary>
    public object ObjectCopyDeep() => new ComplexRuntimeParameterSet(this);

    /// <summary>
    /// Adds an runtime parameter to the collection. If the parameter is scalar, it is added to <see cref="ScalarRuntimeParameters"/> otherwise to <see cref="ListParameters"/>.
    /// </summary>
    /// <param name="item">Runtime value to add.</param>
    public void Add(RuntimeParameter item)
    {
        if (item == null) throw new ArgumentNullException(nameof(item));

        // Names must be unique across all three groups, because Contains checks each group. For
        // example, a record and a list named "A" cannot both be added.
        if (Contains(item))
        {
            throw new InvalidOperationException($"Parameter with name '{item.Name}' has already been added");
        }

        // A RuntimeParameter that is none of these three types matches no case and is not stored.
        switch (item)
        {
            case ScalarRuntimeParameter scalarParameter:
                ScalarRuntimeParameters.Add(scalarParameter);
                break;
            case RecordRuntimeParameter recordParameter:
                recordParameters.Add(recordParameter);
                break;
            case ListRuntimeParameter listParameter:
                ListParameters.Add(listParameter);
                break;
        }
    }

    /// <summary>
    /// Gets a value indicating if that <see cref="RuntimeParameter"/> is present.
    /// </summary>
    /// <param name="item">Parameter to check for.</param>
    /// <returns>Returns <c>true</c> if the parameter is present, <c>false</c> otherwise.</returns>
    public bool Contains(RuntimeParameter item)
    {
        if (item == null) throw new ArgumentNullException(nameof(item));

        // Matching is by name only, not by reference, so a different instance with the same name
        // counts as present. Dotted paths are not resolved here.
        return ScalarRuntimeParameters.Contains(item.Name) || recordParameters.TryGetIndex(item.Name, out var _) || ListParameters.TryGetIndex(item.Name, out var _);
    }

    /// <summary>
    /// Removes the runtime parameter with the specified name.
    /// </summary>
    /// <param name="item">The parameter to remove.</param>
    /// <returns>Returns <c>true</c> if the parameter was found and removed, <c>false</c> otherwise.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="item"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when <paramref name="item"/> is a parameter type unknown to this library. No parameters will be removed.</exception>
    public bool Remove(RuntimeParameter item)
    {
        if (item == null) throw new ArgumentNullException(nameof(item));

        // Scalars report the scalar set's own result. Record and list removal goes by name.
        // Unknown types throw instead of returning false.
        switch (item)
        {
            case ScalarRuntimeParameter scalarParameter:
                return ScalarRuntimeParameters.Remove(scalarParameter);
            case RecordRuntimeParameter recordParameter:
                if (recordParameters.TryGetIndex(recordParameter.Name, out var _) == false) return false;
                recordParameters.RemoveAt(recordParameter.Name);
                return true;
            case ListRuntimeParameter listParameter:
                if (ListParameters.TryGetIndex(listParameter.Name, out var _) == false) return false;
                ListParameters.RemoveAt(listParameter.Name);
                return true;
            default:
                throw new ArgumentOutOfRangeException(nameof(item), "Unknown runtime parameter type");
        }
    }
    
    public void Clear()
    {
        ScalarRuntimeParameters.Clear();
        recordParameters.Clear();
        ListParameters.Clear();
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>A <see cref="IEnumerator{T}"/> that can be used to iterate through the collection.</returns>
    public IEnumerator<RuntimeParameter> GetEnumerator() => ScalarRuntimeParameters.Cast<RuntimeParameter>()
        .Concat(recordParameters.Cast<RuntimeParameter>())
        .Concat(ListParameters.Cast<RuntimeParameter>()).GetEnumerator();

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection.</returns>
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Copies the elements of the <see cref="ICollection{T}" /> to an <see cref="Array" />, starting at a particular <see cref="Array" /> index.
    /// </summary>
    /// <param name="array">The one-dimensional <see cref="Array" /> that is the destination of the elements copied from <see cref="ICollection{T}" />. The <see cref="Array" /> must have zero-based indexing.</param>
    /// <param name="arrayIndex">The zero-based index in <paramref name="array" /> at which copying begins.</param>
    public void CopyTo(RuntimeParameter[] array, int arrayIndex)
    {
        // Same order as GetEnumerator: scalar, record, list. The array needs Count free slots from
        // arrayIndex. Otherwise the indexer throws after a partial write.
        foreach (var entry in ScalarRuntimeParameters)
        {
            array[arrayIndex] = entry;
            ++arrayIndex;
        }

        foreach (var entry in recordParameters)
        {
            array[arrayIndex] = entry;
            ++arrayIndex;
        }

        foreach (var entry in ListParameters)
        {
            array[arrayIndex] = entry;
            ++arrayIndex;
        }
    }

    /// <summary>
    /// Returns a value indicating, whether a runtime parameter with the specified name exists in the collection.
    /// </summary>
    /// <param name="name">Name of the value to return. May contain a dot-separated path to a child parameter.</param>
    /// <param name="runtimeParameter">Previous value or <c>null</c> if no parameter with the specified name was found.</param>
    /// <returns><c>True</c> if the parameter was found, <c>false</c> otherwise.</returns>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Complexity unavoidable")]
    public bool TryGetValue(string name, out RuntimeParameter runtimeParameter)
    {
        // A dotted path selects a top-level record or list by its first segment. Scalars are never
        // matched by a dotted name. A null name throws here, but GetParameterOrNull guards against
        // that.
        if (name.Contains("."))
        {
            var dotPosition = name.IndexOf('.');
            var parameter = name.Remove(dotPosition);
            if (recordParameters.TryGetValue(parameter, out var recordParameter))
            {
                // Everything after the first dot goes to the record's own lookup. For example,
                // "Rec.Field" passes "Field" and "Rec.Sub.Field" passes "Sub.Field".
                var structName = name[(dotPosition + 1)..];
                return recordParameter.TryGetValue(structName, out runtimeParameter);
            }
            else if (ListParameters.TryGetValue(parameter, out var listParameter))
            {
                var listName = name[(dotPosition + 1)..];
                // Each nested ListTemplate level drops one more path segment, and the skipped
                // segment names are not compared. Example: "L.A.B.X" where L has two nested list
                // templates ends with listName "X". If no dot remains, IndexOf gives -1 and the
                // slice keeps the whole name.
                while (listParameter.ListTemplate != null)
                {
                    listParameter = listParameter.ListTemplate;
                    dotPosition = listName.IndexOf('.');
                    listName = listName[(dotPosition + 1)..];
                }

                // When a record template exists it decides the result, and the scalar template is
                // never consulted. The scalar template must match the remaining segment ordinally.
                if (listParameter.RecordTemplate != null)
                {
                    return listParameter.RecordTemplate.TryGetValue(listName, out runtimeParameter);
                }
                if (listParameter.ScalarTemplate != null && listParameter.ScalarTemplate.Name.Equals(listName, StringComparison.Ordinal))
                {
                    runtimeParameter = listParameter.ScalarTemplate;
                    return true;
                }
            }

            runtimeParameter = null;
            return false;
        }

        // Undotted names are checked in this order: scalars, then records, then lists. Add keeps
        // names unique across groups, but sets filled from JSON or the scalar-set constructor may
        // not be, and then this order picks the winner.
        if (ScalarRuntimeParameters.TryGetValue(name, out var runtimeParameter2))
        {
            runtimeParameter = runtimeParameter2;
            return true;
        }

        if (recordParameters.TryGetValue(name, out var runtimeParameter1))
        {
            runtimeParameter = runtimeParameter1;
            return true;
        }

        if (ListParameters.TryGetValue(name, out var runtimeParameter3))
        {
            runtimeParameter = runtimeParameter3;
            return true;
        }

        runtimeParameter = null;
        return false;
    }

    /// <summary>
    /// Gets or sets a runtime parameter value with a specified name.
    /// </summary>
    /// <param name="name">Identifier of the value to access.</param>
    /// <returns>Value of the runtime parameters with the specified name.</returns>
    /// <exception cref="ArgumentException">Thrown when the set does not contain a parameter with the specified name.</exception>
    public RuntimeParameter this[string name]
    {
        // Throws ArgumentException both when the name is missing and when the entry found is null.
        get => TryGetValue(name, out var result) == false || result == null ? throw new ArgumentException($"Element with name '{name}' not found") : result;
    }

    /// <summary>
    /// Gets the compatible runtime parameter with the specified name or <c>null</c> if no such parameter exists or if the <paramref name="parameterName"/> is <c>null</c> or empty.
    /// </summary>
    /// <param name="parameterName">The name of the parameter to search for.</param>
    /// <returns>Returns either a compatible <see cref="RuntimeParameter"/> instance or <c>null</c>.</returns>
    public RuntimeParameter GetParameterOrNull(in string parameterName)
    {
        // A null or empty name returns null without calling TryGetValue, which would throw on
        // null.
        return string.IsNullOrEmpty(parameterName) == false && TryGetValue(parameterName, out var runtimeParameter) ? runtimeParameter : null;
    }

    /// <summary>
    /// Adds a new scalar runtime parameter of type string to the end of the collection. For complex types (list, structures) you have to use one of the more specific methods.
    /// </summary>
    /// <returns>The newly created scalar runtime parameter.</returns>
    public ScalarRuntimeParameter NewScalarRuntimeParameter()
    {
        // The name is the first free "ParameterN" counting from 0. For example, with Parameter0
        // and Parameter2 taken, this creates Parameter1.
        var result = new ScalarRuntimeParameter(GenerateNewParameterName(), RuntimeParameterType.String);
        Add(result);
        return result;
    }

    /// <summary>
    /// Adds a new complex list runtime parameter of type string to the end of the collection.
    /// </summary>
    /// <returns>The newly created list runtime parameter.</returns>
    public ListRuntimeParameter NewListRuntimeParameter()
    {
        // The element template is a nameless string scalar.
        var result = new ListRuntimeParameter(GenerateNewParameterName()) { ScalarTemplate = new ScalarRuntimeParameter() { Type = RuntimeParameterType.String } };
        Add(result);
        return result;
    }

    /// <summary>
    /// Creates a nes parameter name based on a counter den name does not exist in this instance.
    /// </summary>
    /// <returns>Returns a <see cref="string"/> representing the new name of the parameter.</returns>
    private string GenerateNewParameterName()
    {
        var count = 0;
        string resultName;
        // The loop goes through TryGetValue, so names in all three groups count as taken.
        // Generated names contain no dot, so the undotted path is used.
        while (TryGetValue(resultName = $"Parameter{count}", out _))
        {
            ++count;
        }

        return resultName;
    }

    /// <summary>
    /// The keys "scalar", "record" and "list" must match WriteJsonFields. Reading merges into
    /// existing entries rather than clearing, so parameters absent from the JSON remain.
    /// </summary>
    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            case "scalar":
                ScalarRuntimeParameters.ReadJson(reader);
                break;
            case "record":
                // Record and list entries missing from the set are created with the parameterless
                // constructor and named after their JSON key.
                var recordParameterSerializer = new NamedListSerializer<RecordRuntimeParameter>(recordParameters, () => new RecordRuntimeParameter());
                recordParameterSerializer.ReadJson(reader);
                break;
            case "list":
                var listParameterSerializer = new NamedListSerializer<ListRuntimeParameter>(ListParameters, () => new ListRuntimeParameter());
                listParameterSerializer.ReadJson(reader);
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        // Empty groups are omitted. Reading tolerates absent keys, so an empty set round-trips as
        // empty.
        if (0 < ScalarRuntimeParameters.Count)
        {
            writer.Write("scalar", (IJsonSerializable)ScalarRuntimeParameters);
        }

        if (0 < recordParameters.Count)
        {
            WriteListParameters("record", recordParameters, writer);
        }

        if (0 < ListParameters.Count)
        {
            WriteListParameters("list", ListParameters, writer);
        }
    }

    private static void WriteListParameters<TParam>(in string jsonPropertyName,in NamedList<TParam> parameters, JsonWriter writer) where TParam : RuntimeParameter
    {
        // Shallow copy: it holds the same parameter instances. The serializer is built without
        // createInstance, which only writing allows.
        var copy = new NamedList<TParam>(parameters.Count);
        foreach (var param in parameters)
        {
            copy.Add(param);
        }

        var namedListSerializer = new NamedListSerializer<TParam>(copy);

        writer.Write(jsonPropertyName, namedListSerializer);
    }
}

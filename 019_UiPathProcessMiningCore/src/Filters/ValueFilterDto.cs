/*
 * Defines the abstract base record for filters that match a field against a collection of values.
 * When Newtonsoft.Json deserializes, JsonSubtypes reads the Type property and picks the boolean,
 * numeric or string subtype, or UnknownFilterDto for any other value. Equality, hashing and
 * printing are written out by hand and chain to the base record.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using KnownTypeAttribute = System.Runtime.Serialization.KnownTypeAttribute;
using System.Text;
using JsonSubTypes;
using UiPath.ProcessMining.Core.Filters.Util;
using ValuesType = UiPath.ProcessMining.Core.Filters.Util.ValuesType;

namespace UiPath.ProcessMining.Core.Filters;

[Newtonsoft.Json.JsonConverter(typeof(JsonSubtypes), nameof(Type))]
[KnownType(typeof(BooleanValueFilterDto))]
[JsonSubtypes.KnownSubType(typeof(BooleanValueFilterDto), ValuesType.BooleanValues)]
[KnownType(typeof(NumericValueFilterDto))]
[JsonSubtypes.KnownSubType(typeof(NumericValueFilterDto), ValuesType.NumericValues)]
[KnownType(typeof(StringValueFilterDto))]
[JsonSubtypes.KnownSubType(typeof(StringValueFilterDto), ValuesType.StringValues)]
[JsonSubtypes.FallBackSubType(typeof(UnknownFilterDto))]
public abstract record ValueFilterDto<T> : TypedSingleFieldFilterDto
{
    /// <summary>
    /// The backing field is hidden so the debugger shows the collection only once, through Values.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IReadOnlyCollection<T> values;

    /// <summary>
    /// Record equality compares EqualityContract, so this type decides which instances may be
    /// equal.
    /// </summary>
    protected override Type EqualityContract => typeof(ValueFilterDto<T>);

    public override UiPath.ProcessMining.Core.Filters.Util.FilterKind Kind => UiPath.ProcessMining.Core.Filters.Util.FilterKind.ValueFilter;

    public IReadOnlyCollection<T> Values { get => values; init => values = value; }

    //IMPORTANT!
    //DO NOT mark this constructor with JsonConstructorAttribute as it will break the JsonSubTypes support due to the abstract nature of the class
    protected ValueFilterDto() => values = new List<T>();

    //To support "with" section https://docs.microsoft.com/en-us/dotnet/csharp/language-reference/keywords/with-expression
    protected ValueFilterDto(ValueFilterDto<T> original) : base(original)
    {
        // A copy made with a "with" expression shares the same collection instance rather than
        // copying the elements.
        values = original.values;
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("ValueFilterDto");
        stringBuilder.Append(" { ");
        // PrintMembers here always returns true, so a space always comes before the closing brace.
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");
        builder.Append("Values = ");
        // The collection prints through its own ToString. For List<T> that is the type name, not
        // the elements.
        builder.Append((object)Values);
        return true;
    }

    /// <summary>
    /// The default comparer uses the collection's own GetHashCode, which for List&lt;T&gt; is based
    /// on the reference.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode() * -1521134295 + EqualityComparer<IReadOnlyCollection<T>>.Default.GetHashCode(values);
    /// <summary>
    /// Values must be Equal under the collection's own Equals. With List&lt;T&gt;, two different
    /// lists holding the same elements are not equal.
    /// </summary>
    public virtual bool Equals(ValueFilterDto<T>? other) => (object)this == other || base.Equals((TypedSingleFieldFilterDto?)other) && EqualityComparer<IReadOnlyCollection<T>>.Default.Equals(values, other.values);
}

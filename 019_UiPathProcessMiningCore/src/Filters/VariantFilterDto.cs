using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Filters.Util;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
/// DTO used to filter processes based on their variants. Variants are sorted based on the frequency they appear,
/// from the most frequent.
/// </summary>
public abstract record VariantFilterDto : ProcessFilterDto
{
    /// <summary>
    /// Equality checks this contract, so instances match only when both report the same contract
    /// type.
    /// </summary>
    protected override Type EqualityContract => typeof(VariantFilterDto);

    /// <summary>
    /// Return the variants starting from Start (inclusive).
    /// </summary>
    [JsonRequired]
    [Range(0, int.MaxValue, ErrorMessage = "Start range should be greater than 0")]
    public int Start { get; init; }

    /// <summary>
    /// Return the variants until End (exclusive). So for example: if End = 1, the method will return the most common variant.
    /// </summary>
    [JsonRequired]
    [Range(1, int.MaxValue, ErrorMessage = "End range should be greater than 1")]
    public int End { get; init; }

    //IMPORTANT!
    //DO NOT mark this constructor with JsonConstructorAttribute as it will break the JsonSubTypes support due to the abstract nature of the class
    protected VariantFilterDto() {}

    //To support "with" section https://docs.microsoft.com/en-us/dotnet/csharp/language-reference/keywords/with-expression
    protected VariantFilterDto(VariantFilterDto original) : base(original)
    {
        // Start and End bound a half-open range of frequency ranks, with 0 the most frequent:
        // Start 2, End 5 selects ranks 2, 3 and 4.
        Start = original.Start;
        End = original.End;
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("VariantFilterDto");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
            builder.Append(", ");
        builder.Append("Start = ");
        builder.Append(Start.ToString());
        builder.Append(", End = ");
        builder.Append(End.ToString());
        return true;
    }

    /// <summary>
    /// Start and End are mixed in a fixed order, so swapping their values usually changes the hash.
    /// </summary>
    public override int GetHashCode() => (base.GetHashCode() * -1521134295 + global::System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(Start)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(End);
    /// <summary>
    /// Two variant filters are equal only if the base members, Start and End all match.
    /// </summary>
    public virtual bool Equals(VariantFilterDto? other) => (object)this == other || base.Equals((ProcessFilterDto?)other) && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(Start, other.Start) && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(End, other.End);
}

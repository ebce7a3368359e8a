using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dapper;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Apps.DataModel;

[Newtonsoft.Json.JsonConverter(typeof(ColumnIdConverter))]
[System.CodeDom.Compiler.GeneratedCode("StronglyTypedId", "1.0.0-beta08")]
[System.Text.Json.Serialization.JsonConverter(typeof(ColumnId.ColumnIdSystemTextJsonConverter))]
[TypeConverter(typeof(ColumnId.ColumnIdTypeConverter))]
public readonly struct ColumnId
    : ISpanFormattable,
      IFormattable,
      IParsable<ColumnId>, 
      ISpanParsable<ColumnId>,
      IComparable<ColumnId>, 
      IEquatable<ColumnId>
{
    public static readonly ColumnId Empty = new (string.Empty);
    
    public bool IsKnownInternalPrefixed => Value.IsKnownInternalPrefixed();

    public static implicit operator ColumnName(ColumnId columnId) =>
        new ColumnName(columnId.Value);

    public string Value { get; }

    /// <summary>Initializes the strongly-typed ID.</summary>
    /// <param name="value">The underlying value.</param>
    /// <exception cref="ArgumentNullException">The provided value was <c>null</c>.</exception>
    public ColumnId(string value)
    {
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }

    public bool Equals(ColumnId other)
        => Value == null
               ? other.Value == null
               : Value.Equals(other.Value, StringComparison.Ordinal);

    public override bool Equals(object? obj) =>
        obj is ColumnId other && Equals(other);

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => Value;

    public static bool operator ==(ColumnId a, ColumnId b) => a.Equals(b);

    public static bool operator !=(ColumnId a, ColumnId b) => !(a == b);

    public static bool operator >(ColumnId a, ColumnId b) => a.CompareTo(b) > 0;

    public static bool operator <(ColumnId a, ColumnId b) => a.CompareTo(b) < 0;

    public static bool operator >=(ColumnId a, ColumnId b) => a.CompareTo(b) >= 0;

    public static bool operator <=(ColumnId a, ColumnId b) => a.CompareTo(b) <= 0;

    public int CompareTo(ColumnId other)
        => Value == null
               ? other.Value == null ? 0 : -1
               : other.Value == null
                   ? 1
                   : string.CompareOrdinal(Value, other.Value);

    public static ColumnId Parse(string input) => new (input);

    public static ColumnId Parse(string input, IFormatProvider? provider) => new (input);

    public static bool TryParse([NotNullWhen(true)] string? input, IFormatProvider? provider, out ColumnId result)
    {
        if (input is null)
        {
            result = default;
            return false;
        }

        result = new ColumnId(input);
        return true;
    }

    public string ToString(string? format, IFormatProvider? formatProvider) => Value;

    public static ColumnId Parse(ReadOnlySpan<char> input) => new (input.ToString());

    public static ColumnId Parse(ReadOnlySpan<char> input, IFormatProvider? provider) => new (input.ToString());

    public static bool TryParse(ReadOnlySpan<char> input, IFormatProvider? provider, out ColumnId result)
    {
        result = new ColumnId(input.ToString());
        return true;
    }

    public bool TryFormat(Span<char> destination, out int charsWritten, ReadOnlySpan<char> format, IFormatProvider? provider)
        => TryFormat(destination, out charsWritten, format);

    public bool TryFormat(Span<char> destination, out int charsWritten, ReadOnlySpan<char> format = default)
    {
        if (destination.Length >= Value.Length)
        {
            Value.AsSpan().CopyTo(destination);
            charsWritten = Value.Length;
            return true;
        }

        charsWritten = 0;
        return false;
    }

    /// <summary>A Entity Framework Core value converter for the strongly-typed ID.</summary>
    public class EfCoreValueConverter : ValueConverter<ColumnId, string>
    {
        public EfCoreValueConverter() : this(null)
        {
        }

        public EfCoreValueConverter(ConverterMappingHints? mappingHints)
            : base(id => id.Value, value => new ColumnId(value!), mappingHints)
        {
        }
    }

    /// <summary>A Dapper type handler for the strongly-typed ID.</summary>
    public class DapperTypeHandler : SqlMapper.TypeHandler<ColumnId>
    {
        public override void SetValue(System.Data.IDbDataParameter parameter, ColumnId value)
        {
            parameter.Value = value.Value;
        }

        public override ColumnId Parse(object value)
        {
            return value is string asString
                       ? new ColumnId(asString)
                       : throw new InvalidCastException($"Unable to cast object of type {value.GetType()} to ColumnId");
        }
    }

    /// <summary>A `System.ComponentModel.TypeConverter` that converts a `TypeConvertible` to/from a `string` for the strongly-typed ID.</summary>
    public class ColumnIdTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
            => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object? ConvertFrom(ITypeDescriptorContext? context, System.Globalization.CultureInfo? culture, object value)
            => value is string asString
                   ? new ColumnId(asString)
                   : base.ConvertFrom(context, culture, value);

        public override bool CanConvertTo(ITypeDescriptorContext? context, Type? sourceType)
            => sourceType == typeof(string) || base.CanConvertTo(context, sourceType);

        public override object? ConvertTo(ITypeDescriptorContext? context, System.Globalization.CultureInfo? culture, object? value, Type destinationType)
            => value is ColumnId id && destinationType == typeof(string)
                   ? id.Value
                   : base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>A `System.Text.Json.Serialization.JsonConverter` that converts a `TypeConvertible` to/from an underlying `string` /
    /// `System.Text.Json.JsonTokenType.PropertyName` value for the strongly-typed ID.</summary>
    public class ColumnIdSystemTextJsonConverter : JsonConverter<ColumnId>
    {
        public override ColumnId Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
            => new (reader.GetString()!);

        public override void Write(Utf8JsonWriter writer, ColumnId value, JsonSerializerOptions options)
            => writer.WriteStringValue(value.Value);

        public override ColumnId ReadAsPropertyName(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
            => new (reader.GetString() ?? throw new FormatException("The string for the ColumnId property was null"));

        public override void WriteAsPropertyName(Utf8JsonWriter writer, ColumnId value, JsonSerializerOptions options)
            => writer.WritePropertyName(value.Value);

    }
}

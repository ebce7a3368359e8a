using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Stores a property as its JSON text in an nvarchar(max) column; two values are equal when their
/// JSON is.
/// </summary>
public static class JsonColumnExtensions
{
    public static PropertyBuilder<T> HasJsonConversion<T>(this PropertyBuilder<T> property) =>
        property.HasConversion(
                value => JsonConvert.SerializeObject(value),
                json => JsonConvert.DeserializeObject<T>(json)!,
                new ValueComparer<T>(
                    (a, b) => JsonConvert.SerializeObject(a) == JsonConvert.SerializeObject(b),
                    value => JsonConvert.SerializeObject(value).GetHashCode(),
                    value => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value))!))
            .HasColumnType("nvarchar(max)");
}

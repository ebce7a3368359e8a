/*
 * Turns a raw database type string into a ColumnDataType by stripping parenthesized arguments and
 * reading the rest as an enum name.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Model.Queries;

public static partial class ColumnDataTypeParser
{
    public static ColumnDataType Parse(string rawType)
    {
        try
        {
            // The stripped name is serialized as a JSON string so Newtonsoft's enum handling can
            // match it; "NUMBER(38,0)" becomes "NUMBER" first.
            return JsonConvert.DeserializeObject<ColumnDataType>(JsonConvert.SerializeObject(GetBaseDatabaseType(rawType)));
        }
        catch (JsonSerializationException)
        {
            // Names matching no enum member give Unknown instead of an error.
            return ColumnDataType.Unknown;
        }
    }

    private static string GetBaseDatabaseType(string type)
    {
        return BaseDatabaseTypeRegex().Replace(type, string.Empty);
    }

    /// <summary>
    /// Greedy: removes from the first "(" to the last ")", so "A(1) B(2)" becomes "A ".
    /// </summary>
    [GeneratedRegex(@"\(.*\)")]
    private static partial Regex BaseDatabaseTypeRegex();
}

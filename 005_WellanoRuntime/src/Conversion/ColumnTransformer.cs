/*
 * Base for settings that flag result columns by name. Transform asks a subclass to change each
 * column and tells it whether the column's name is in SelectedColumns. The settings round-trip
 * through JSON as isSurrogateKeyEnabled and columns.
 */
using System.Collections.Generic;
using System.Linq;
using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;
using Wellano.Json;

namespace Wellano.Runtime.Conversion;

public abstract class ColumnTransformer : JsonSerializableObject
{
    public static ColumnNameConverter ColumnNameConverter { get; } =
        new(new NameConverter(), '_', ColumnNameStyle.LeaveAsIs);

    protected abstract void TransformColumn(in ResultColumn column, in bool isSelected);

    public bool IsSurrogateKeyEnabled { get; set; }

    public HashSet<string>? SelectedColumns { get; set; }

    public void Transform(IList<ResultColumn> resultColumns)
    {
        // A null set skips every column, while an empty set still visits each one as not selected.
        if (SelectedColumns == null) return;

        var selected = SelectedColumns;
        foreach (var resultColumn in resultColumns)
        {
            // GetName takes the converter by ref, and a property can't be passed that way, so it
            // is fetched into a local for each column.
            var converter = ColumnNameConverter;
            var name = resultColumn.GetName(ref converter);
            var isSelected = selected.Contains(name);
            TransformColumn(resultColumn, isSelected);
        }
    }

    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            case "isSurrogateKeyEnabled":
                IsSurrogateKeyEnabled = reader.ReadBoolean();
                break;
            case "columns":
                SelectedColumns = new HashSet<string>(reader.ReadStrings());
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        base.WriteJsonFields(writer);
        writer.Write("isSurrogateKeyEnabled", IsSurrogateKeyEnabled);
        // An empty set is written as an empty array, which reads back as an empty set rather than
        // null.
        if (SelectedColumns?.Count == 0)
            writer.WriteEmptyArray("columns");
        else
            writer.Write("columns", SelectedColumns);
    }
}

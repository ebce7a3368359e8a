/*
 * Describes a named entry, either a single parameter or a select option, together with its list of
 * selections. Names are normalised by StringHelper on every assignment, a leading description
 * prefix is stripped, and the default kind, SelectionOption, is held as null. FromRsParamsRow
 * builds one from a row and can attach that row's own selection. JSON writes the selections as
 * three arrays by concrete type, and reading appends them back into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Extractors.Common;
public sealed class SelectionParameter : JsonSerializableObject, IDeepCopyable
{
    #region Kind

    public enum Kind : int
    {
        Parameter,
        SelectionOption,
    }

    #endregion Kind

    public string Name
    {
        get => name ?? string.Empty;
        private set
        {
            // Applied on every assignment, including names read from JSON; the getter falls back
            // to an empty string.
            name = StringHelper.ToUpperTrimNull(value);
        }
    }
    private string? name;

    public string Description
    {
        get => description ?? string.Empty;
        private set
        {
            // Drops the first eight characters when the text starts with D followed by seven
            // spaces, in any case. For example, "D       Plant" becomes "Plant".
            description = value.StartsWith("D       ", StringComparison.OrdinalIgnoreCase) ? value[8..] : value;
        }
    }
    private string? description;

    public Kind SelectionKind
    {
        get => selectionKind ?? Kind.SelectionOption;
        // The default kind is kept as null, so only Parameter is stored as a value.
        private set => selectionKind = value == Kind.SelectionOption ? null : value;
    }

    Kind? selectionKind;

    public IList<Selection> Selections { get; private set; } = new List<Selection>();

    #region Constructors

    public SelectionParameter() { }

    public SelectionParameter(in string name, in Kind kind, in string description)
    {
        Name = name;
        Description = description;

        SelectionKind = kind;
    }

    public SelectionParameter(in string name, in string kind, in string description = "N/A")
    {
        Name = name;
        Description = description;

        // Only a single character counts, in either case. char.Parse throws on null or on text
        // that is not exactly one character long.
        switch (char.ToUpper(char.Parse(kind)))
        {
            case 'P':
                SelectionKind = Kind.Parameter;
                break;
            case 'S':
                SelectionKind = Kind.SelectionOption;
                break;
            default:
                throw new ArgumentException("Expected 'P' or 'S' but got '" + kind + "'", nameof(kind));
        }
    }
    #endregion Constructors

    public static SelectionParameter FromRsParamsRow(ERPConnect.RFCStructure rsParamsRow, bool includeSelections = false)
    {
        if (rsParamsRow is null)
        {
            throw new ArgumentNullException(nameof(rsParamsRow));
        }

        string? selname = (string)rsParamsRow[0];
        string? kind = (string)rsParamsRow[1];
        string? sign = (string)rsParamsRow[2];
        string? low = (string)rsParamsRow[4];
        // The short constructor sets Description to "N/A" and throws for kinds other than P or S.
        SelectionParameter parameter = new(selname, kind);

        // With includeSelections set, a P row needs a low value and an S row needs both sign and
        // low; otherwise the parameter keeps an empty selection list.
        if (includeSelections &&
            ((kind == "P" && !string.IsNullOrEmpty(low)) // Include parameters without selections
            || (kind == "S" && !string.IsNullOrEmpty(sign) && !string.IsNullOrEmpty(low))))
        {
            var selection = Selection.FromRsParamsRow(rsParamsRow);
            parameter.Selections.Add(selection);
        }

        return parameter;
    }

    public string KindAsLetter()
    {
        // Any kind other than Parameter maps to S.
        return SelectionKind switch
        {
            Kind.Parameter => "P",
            _ => "S",
        };
    }

    #region IJsonSerializable

    public override void WriteJsonFields(JsonWriter writer)
    {
        base.WriteJsonFields(writer);
        writer.Write("name", Name);
        writer.Write("description", Description);
        writer.Write("kind", SelectionKind);

        // Selections are split by concrete type into three arrays, so the original mixed order is
        // not preserved.
        writer.Write("singleValueSelections", Selections.Where(s => s is SingleValueSelection));
        writer.Write("valueRangeSelections", Selections.Where(s => s is ValueRangeSelection));
        writer.Write("listSelections", Selections.Where(s => s is ListSelection));
    }

    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            case "name":
                Name = reader.ReadString();
                break;
            case "description":
                Description = reader.ReadString();
                break;
            case "kind":
                SelectionKind = reader.ReadEnum<Kind>();
                break;
            case "singleValueSelections":
                // Each array appends to the same list, so after reading, the selections are
                // grouped by type.
                reader.AddObjects(() => new SingleValueSelection(), Selections);
                break;
            case "valueRangeSelections":
                reader.AddObjects(() => new ValueRangeSelection(), Selections);
                break;
            case "listSelections":
                reader.AddObjects(() => new ListSelection(), Selections);
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }
    #endregion IJsonSerializable

    #region ICloneable

    /// <summary>
    /// Selections are deep-copied through CopyDeep rather than shared with the copy.
    /// </summary>
    public object ObjectCopyDeep() => new SelectionParameter(Name, SelectionKind, Description) { Selections = Selections.CopyDeep() };

    #endregion
}

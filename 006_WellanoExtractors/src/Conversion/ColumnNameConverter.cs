/*
 * Builds a display name for a result column from its technical name and description, using the
 * selected style. An optional function name is put in front, and the result goes through an
 * optional further name converter. The style can be changed after construction, and each Convert
 * call reads the current style.
 */
using System;
using Wellano.Extractors.Common;

namespace Wellano.Extractors.Conversion;

public class ColumnNameConverter
{
    /// <summary>
    /// Joins the parts in every style except PrefixedCode, which always uses '~' instead.
    /// </summary>
    private readonly char separator;
    private ColumnNameStyle columnNameStyle;
    private readonly NameConverter nameConverter;

    public virtual ColumnNameStyle ColumnNameStyle
    {
        get => columnNameStyle;
        set { columnNameStyle = value; }
    }

    public ColumnNameConverter(
        NameConverter nameConverter,
        char separator,
        ColumnNameStyle columnNameStyle)
    {
        this.nameConverter = nameConverter;
        this.separator = separator;
        this.columnNameStyle = columnNameStyle;
    }

    public virtual string Convert(string technicalName, string description, string namePrefix, string functionName)
    {
        // For example, with separator '_', technical name "MATNR" and description "Material":
        // CodeAndText gives "MATNR_Material", TextAndCode gives "Material_MATNR", and Text gives
        // "Material". Text falls back to the technical name when the description is null or empty.
        // PrefixedCode throws unless a prefix is given.
        string name = ColumnNameStyle switch
        {
            ColumnNameStyle.Code => technicalName,
            ColumnNameStyle.PrefixedCode => string.IsNullOrEmpty(namePrefix)
                ? throw new InvalidOperationException("No valid name prefix defined")
                : FormattableString.Invariant($"{namePrefix}~{technicalName}"),
            ColumnNameStyle.CodeAndText => technicalName + separator + description,
            ColumnNameStyle.TextAndCode => description + separator + technicalName,
            ColumnNameStyle.Text => !string.IsNullOrEmpty(description) ? description : technicalName,
            _ => technicalName
        };

        // With function name "SUM", the CodeAndText name above becomes "SUM_MATNR_Material".
        if (!string.IsNullOrEmpty(functionName))
        {
            name = functionName + separator + name;
        }

        // A null converter returns the assembled name unchanged.
        return nameConverter == null ? name : nameConverter.Convert(name);
    }
}

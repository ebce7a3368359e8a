/*
 * Builds, once in the constructor, a chain of IConversionResult stages in which each stage wraps
 * the one built before it and receives that stage's converted columns. Stages are added only when
 * their setting is on, in this fixed order: column reorder, surrogate key, column remap, SAP date,
 * SAP time, SAP timestamp, binary as hex, control character removal. The innermost stage starts on
 * an EmptyResult. Convert later swaps the real table in there and returns the outermost stage, so
 * data passes through every enabled stage in build order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;

namespace Wellano.Runtime.Conversion;

public sealed class Conversion
{
    private readonly Connections.DestinationSettingsBase destinationSettings;
    private readonly IDestinationDefinition destinationDefinition;
    private readonly ColumnMapping? columnMapping;
    /// <summary>
    /// Innermost stage, whose InnerTable Convert replaces; conversionResult is the outermost one,
    /// and the two are set together by the first NewOrWrap.
    /// </summary>
    private IConversionResult? first;
    private IConversionResult? conversionResult;

    private readonly string sourceName;
    private readonly ColumnsOrderSettings? columnsOrderSettings;

    public IList<ResultColumn> UnconvertedColumns { get; }

    /// <summary>
    /// With no stage enabled, the columns come back as they were built.
    /// </summary>
    public IEnumerable<ResultColumn> GetConvertedColumns() =>
        conversionResult?.ConvertColumns() ?? UnconvertedColumns;

    /// <summary>
    /// The same chain object is returned on every call, so a second call points it at the new
    /// table.
    /// </summary>
    public IResultTable Convert(IResultTable unconvertedTable)
    {
        if (first == null) return unconvertedTable;
        first.InnerTable = unconvertedTable;
        return conversionResult!;
    }

    /// <summary>
    /// The first call wraps an EmptyResult with the unconverted columns and records that stage as
    /// first. Each later call wraps the current outermost stage with its converted columns copied
    /// to an array. Example: with reorder and surrogate key on, the surrogate key stage is given
    /// the already reordered columns.
    /// </summary>
    private void NewOrWrap(Func<IResultTable, IList<ResultColumn>, IConversionResult> instantiate)
    {
        if (conversionResult == null)
        {
            conversionResult = instantiate(new EmptyResult(), UnconvertedColumns);
            first = conversionResult;
        }
        else
        {
            conversionResult = instantiate(conversionResult, conversionResult.ConvertColumns().ToArray());
        }
    }

    private ColumnsReordered NewColumnsReordered(IResultTable table, IList<ResultColumn> columns)
    {
        // Only reached when the order settings are enabled, so the null-forgiving operator holds.
        return new ColumnsReordered(table, columns, columnsOrderSettings!);
    }

    private WithSurrogateKey NewWithSurrogateKey(IResultTable table, IList<ResultColumn> columns)
    {
        return new WithSurrogateKey(table, columns, sourceName);
    }

    private SapDateToDotNet NewSapDateToDotNet(IResultTable table, IList<ResultColumn> columns)
    {
        var sapDateConverter = destinationSettings.SapDateConverter;
        return new SapDateToDotNet(table, columns, sapDateConverter);
    }

    private SapTimeToDotNet NewSapTimeToDotNet(IResultTable table, IList<ResultColumn> columns)
    {
        // This factory runs only when the option isn't None; keepRawAsInt64 is set only for the
        // Number option.
        var keepRawAsInt64 = SapTimeConversion.Number == destinationSettings.SapTimeConversion;
        return new SapTimeToDotNet(table, columns, keepRawAsInt64);
    }

    private SapTimestampToDotNet NewSapTimestampToDotNet(IResultTable table, IList<ResultColumn> columns)
    {
        return new SapTimestampToDotNet(table, columns);
    }

    private ByteArrayAsHexString NewByteArrayAsHexString(IResultTable table, IList<ResultColumn> columns)
    {
        var keepRawAsInt64 = BinaryConversion.Number == destinationSettings.BinaryConversion;
        return new ByteArrayAsHexString(table, columns, keepRawAsInt64);
    }

    private WithoutControlChars NewWithoutControlChars(IResultTable table, IList<ResultColumn> columns)
    {
        return new WithoutControlChars(table, columns);
    }

    private ColumnsRemapped NewColumnsRemapped(IResultTable table, IList<ResultColumn> columns)
    {
        // The cast holds because this factory is used only after the constructor finds that the
        // definition implements IDestinationColumnMappable. It collects the names of the
        // destination entity's existing columns for the remap.
        var destColumns = ((IDestinationColumnMappable)destinationDefinition).GetExistingEntityColumns(destinationSettings)
            .Select((ResultColumn resultColumn) => resultColumn.Name).ToArray();
        return new ColumnsRemapped(table, columns, columnMapping, destColumns);
    }

    private Conversion(in DestinationSettingsBase destinationSettings, in IDestinationDefinition destinationDefinition,
        in IList<ResultColumn> unconvertedColumns, in ColumnMapping? columnMapping, in PrimaryKeyTransform? primaryKeyTransform,
        in string sourceName, in ColumnsOrderSettings? colOrderSettings)
    {
        UnconvertedColumns = unconvertedColumns;
        // Each field a factory reads is assigned before the NewOrWrap call that uses it, because
        // NewOrWrap invokes the factory at once.
        columnsOrderSettings = colOrderSettings;

        if (colOrderSettings is { IsEnabled: true }) NewOrWrap(NewColumnsReordered);

        this.sourceName = sourceName;
        if (primaryKeyTransform is { IsSurrogateKeyEnabled: true })
        {
            NewOrWrap(NewWithSurrogateKey);
        }

        this.columnMapping = columnMapping;
        this.destinationDefinition = destinationDefinition;
        this.destinationSettings = destinationSettings;
        // Remapping also needs at least one mapping entry; an enabled but empty mapping adds no
        // stage.
        if (this.destinationDefinition is IDestinationColumnMappable && this.columnMapping is { IsEnabled: true } &&
            this.columnMapping.Mappings.Any())
        {
            NewOrWrap(NewColumnsRemapped);
        }

        if (this.destinationSettings.SapDateConverter.IsEnabled)
        {
            NewOrWrap(NewSapDateToDotNet);
        }

        if (this.destinationSettings.SapTimeConversion != SapTimeConversion.None)
        {
            NewOrWrap(NewSapTimeToDotNet);
        }

        if (this.destinationSettings.ConvertsTimestampsAndPostingPeriods)
        {
            NewOrWrap(NewSapTimestampToDotNet);
        }

        if (this.destinationSettings.BinaryConversion != BinaryConversion.None)
        {
            NewOrWrap(NewByteArrayAsHexString);
        }

        if (this.destinationSettings.RemovesControlCharacters)
        {
            NewOrWrap(NewWithoutControlChars);
        }
    }

    private static Conversion New(in PrimaryKeyTransform? primaryKeyTransform,
        in IDestinationDefinition destinationDefinition, in DestinationSettingsBase destinationSettings,
        in IList<ResultColumn> unconvertedColumns, in string sourceName, in ColumnsOrderSettings? columnsOrderSettings)
    {
        // Sets the IsPrimaryKey flags on the unconverted columns in place before any stage is
        // built, so the first stage receives the already flagged list.
        primaryKeyTransform?.Transform(unconvertedColumns);
        return new Conversion(destinationSettings, destinationDefinition, unconvertedColumns, destinationSettings.ColumnMapping,
            primaryKeyTransform, sourceName, columnsOrderSettings);
    }

    public static Conversion New(in IExtractionDefinition extractionDefinition,
        in PrimaryKeyTransform? primaryKeyTransform, in IDestinationDefinition destinationDefinition,
        in DestinationSettingsBase destinationSettings, in string sourceName, in ColumnsOrderSettings? columnsOrderSettings)
    {
        // Column names come from the destination's own name converter, and this one list is shared
        // by the primary key transform and the first stage.
        var unconvertedColumns = extractionDefinition.NewResultColumns(destinationSettings.ColumnNameConverter).ToList();
        return New(primaryKeyTransform, destinationDefinition, destinationSettings, unconvertedColumns,
            sourceName, columnsOrderSettings);
    }
}

/*
 * Holds the settings for reading SAP tables through a function module: tables and joins, a WHERE
 * clause given either as text or as a block sequence, row limits and paging, background-job
 * options and runtime parameters. Callers use it to build an extractor, run a preview, count or
 * estimate rows, refresh field metadata and find joins. Several optional settings keep a nullable
 * backing field that stays null while the value is the default. WriteJsonFields writes those
 * backing fields, so defaults are saved as null. ReadJsonProperty sends values back through the
 * validating setters and merges tables into any already present.
 */
namespace Wellano.Extractors.Table;

using Common;
using Conversion;
using Definition;
using Json;
using Logging;
using Scripting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Wellano.Common;
using static Common.Extensions;
using static System.StringComparison;


/// <summary>
/// Position and name of one @-parameter found by ParseWhereParams.
/// </summary>
public readonly struct WhereParam
{
    /// <summary>
    /// Index in WhereClause of the first name character, just after the '@'.
    /// </summary>
    public readonly int idx;

    public readonly string name;


    public WhereParam(int idx, string name)
    {
        this.idx = idx;
        this.name = name;
    }
}

public sealed class TableExtractionDefinition : JsonSerializableObject, IRfcExtractionDefinition, IWhereClauseDefinition, IScriptSupport
{
    /// <summary>
    /// Static, so one value is shared by every instance; the single-argument NewExtractor passes it
    /// on as the legacy flag.
    /// </summary>
    public static bool LegacySupport { get; set; }


    /// <summary>
    /// For tables A and B this gives "A_JOIN"; with no tables it gives null.
    /// </summary>
    public string TechnicalName => Tables?.Count switch
    {
        null or 0 => null,
        1 => Tables[0].Name,
        _ => $"{Tables[0].Name}_JOIN",
    };

    public string Description => Tables?.Count switch
    {
        null or 0 => null,
        1 => Tables[0].Description,
        _ => $"Join of tables {string.Join(", ", Tables.Select(t => t.Description).ToArray())}",
    };


    public HashSet<string> EncryptedColumns { get; set; }

    private string functionName;

    /// <summary>
    /// Unset or null gives "RFC_READ_TABLE"; values pass through ToUpperTrimNull before they are
    /// stored.
    /// </summary>
    public string FunctionName
    {
        get => functionName ?? "RFC_READ_TABLE";
        set {
            value = value.ToUpperTrimNull();
            functionName = value;
        }
    }

    public bool IsDefaultFunctionName => functionName == null;


    private int? rowLimit;

    /// <summary>
    /// Negative values throw; 0 is stored as null, so it is written to JSON as null and the getter
    /// still returns 0.
    /// </summary>
    public int RowLimit
    {
        get => rowLimit ?? 0;
        set {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "must not be negative");
            }

            rowLimit = value == 0 ? (int?)null : value;
        }
    }


    private int? rowsPerPackage;

    /// <summary>
    /// Default is 50000; setting exactly 50000 stores null, while 0 is stored as 0 and returned as
    /// 0.
    /// </summary>
    public int RowsPerPackage
    {
        get => rowsPerPackage ?? 50000;
        set {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "must not be negative");
            }

            rowsPerPackage = (value == 50_000) ? (int?)null : value;
        }
    }

    private int? rowOffset;

    /// <summary>
    /// Same null-for-zero storage as RowLimit; only ObjectCopyDeep carries this value over, since
    /// the JSON methods leave it out.
    /// </summary>
    public int RowOffset
    {
        get => rowOffset ?? 0;
        set {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "must not be negative");
            }

            rowOffset = value != 0 ? value : (int?)null;
        }
    }

    public bool RunInBackgroundJob { get; set; }
    private int backgroundJobTimeout = 180;
    /// <summary>
    /// Negative throws; anything above 3600 is clamped, so 5000 becomes 3600; the default is 180.
    /// </summary>
    public int BackgroundJobTimeout
    {
        get => backgroundJobTimeout;
        set => backgroundJobTimeout = value switch
        {
            < 0 => throw new ArgumentOutOfRangeException(nameof(BackgroundJobTimeout), "Can't be negative."),
            > 3600 => 3600,
            _ => value
        };
    }
    public string HavingClause { get; set; }
    public string OrderByClause { get; set; }

    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    public NamedList<Table> Tables { get; set; }

    public IList<Join> Joins { get; set; }

    public bool UpdatesMetadata { get; private set; }

    private bool? adjustsCurrencyDecimals;

    /// <summary>
    /// false is stored as null, so only true is written to JSON.
    /// </summary>
    public bool AdjustsCurrencyDecimals
    {
        get => adjustsCurrencyDecimals ?? false;
        set => adjustsCurrencyDecimals = value ? true : null;
    }

    public string WhereClause { get; set; }

    /// <summary>
    /// Never null by default; reading "whereSequence" clears and refills this same instance.
    /// </summary>
    public WhereBlockSequence WhereBlocks { get; set; } = new WhereBlockSequence();

    /// <summary>
    /// A non-empty text clause takes precedence; the block sequence is used only when WhereClause
    /// is null or empty.
    /// </summary>
    public string EffectiveWhereClause
    {
        get
        {
            var fromLegacy = WhereClause;

            return !string.IsNullOrEmpty(fromLegacy) ? fromLegacy : WhereBlocks.ToWhereClause();
        }
    }

    public IList<OrderByField> OrderByFields { get; } = new List<OrderByField>();


    /// <summary>
    /// Built in the constructor around this instance; ObjectCopyDeep replaces it with one bound to
    /// the copy.
    /// </summary>
    public TableParameterization TableParameterization { get; private set; }

    public IComplexParameterizableObject Parameterization => TableParameterization;


    public TableExtractionDefinition()
    {
        TableParameterization = new TableParameterization(this);
    }

    public TableExtractionDefinition(Table table) : this()
    {
        Tables = [table];
    }

    public TableExtractionDefinition(Table table, bool updatesMetadata) : this(table)
    {
        UpdatesMetadata = updatesMetadata;
    }


    /// <summary>
    /// Throws for a null list and for any count other than one, zero tables included.
    /// </summary>
    public Table GetSingleTable() => Tables switch
    {
        null => throw new InvalidOperationException("no table selected"),
        { Count: not 1 } => throw new InvalidOperationException("Joining tables is only supported when using Z_VALBETIA_READ_TABLE function module"),
        _ => Tables[0]
    };

    /// <summary>
    /// Returns null rather than an empty sequence when Tables is null, and leaves out client
    /// fields.
    /// </summary>
    public IEnumerable<TableField> GetSelectableFields() => Tables?
        .SelectMany(t => t.Fields)
        .Where(f => !f.IsClientField);

    /// <summary>
    /// Yields tables in list order, and within each table the order its GetSelectedFields gives;
    /// yields nothing when Tables is null.
    /// </summary>
    public IEnumerable<TableField> GetSelectedFields()
    {
        if (Tables is null)
        {
            yield break;
        }

        for (int tablesCount = Tables.Count, i = 0; tablesCount > i; i++)
        {
            foreach (var field in Tables[i].GetSelectedFields())
            {
                yield return field;
            }
        }
    }

    public IEnumerable<ResultColumn> NewResultColumns(ColumnNameConverter columnNameConverter)
    {
        // Only /VALBETIA/READ_TABLE uses the newer aggregate metadata. Every other module, including
        // Z_VALBETIA_READ_TABLE, gets the legacy form.
        var useLegacyAggregateMetadata = !FunctionName.Equals("/VALBETIA/READ_TABLE");

        // Runs eagerly, before the lazy Select below, so field conversion flags are already
        // changed when each column is created on enumeration.
        DisableSuperfluousConversions();

        return GetSelectedFields().Select(f => f.NewResultColumn(columnNameConverter, AdjustsCurrencyDecimals, useLegacyAggregateMetadata));
    }


    /// <summary>
    /// Builds a fresh Table by name for each entry, loads its fields and, while allowed, its field
    /// indices, then merges it into the existing table. After the first authorization failure on
    /// indices, index loading stops but field merging goes on for the remaining tables. The failure
    /// is thrown only after all tables are merged, wrapping the first exception.
    /// </summary>
    public void RefreshMetadata(ERPConnect.IR3Connection connection)
    {
        if (Tables is null)
        {
            return;
        }

        var loadFieldIndexMetadataPermitted = true;

        ERPConnect.NotAuthorizedException metadataException = null;

        foreach (var table in Tables)
        {
            var fetchedTable = new Table(table.Name);

            fetchedTable.RetrieveAllFields(connection, includeAmbiguous: false);

            if (loadFieldIndexMetadataPermitted)
            {
                try
                {
                    fetchedTable.RetrieveIndicesForFields(connection);
                }
                catch (ERPConnect.NotAuthorizedException e)
                {
                    loadFieldIndexMetadataPermitted = false;
                    metadataException = e;
                }
            }

            table.Merge(fetchedTable);
        }

        if (!loadFieldIndexMetadataPermitted)
        {
            throw new ERPConnect.NotAuthorizedException("Could not load index metadata of table fields because permission for table DD17S is missing", metadataException);
        }
    }


    public void DetectPossibleJoins() => DetectPossibleJoins(null);

    /// <summary>
    /// Needs at least two tables. Joins is created if missing; a null table maps joins for every
    /// table, otherwise only for the given one.
    /// </summary>
    public void DetectPossibleJoins(Table table)
    {
        if (Tables is null || Tables.Count <= 1)
        {
            return;
        }

        Joins ??= [];

        var mapper = new JoinMapper(this);

        if (table is null)
        {
            foreach (var t in Tables)
            {
                mapper.MapJoinsForTable(t);
            }
        }
        else
        {
            mapper.MapJoinsForTable(table);
        }
    }

    public bool TryEvaluateScript()
    {
        // WhereClause is overwritten with the helper's output whether or not evaluation succeeded.
        var result = ScriptHelper.TryScriptEvaluateWhereClause(WhereClause, out var modified);

        WhereClause = modified;

        return result;
    }


    /// <summary>
    /// First asks TableFunction for a handler by module name; if that gives null, it creates the
    /// function on the connection and tries again from its metadata. It throws only when both
    /// attempts give null.
    /// </summary>
    private IExtractor NewExtractor(ERPConnect.IR3Connection connection, bool legacyEnabled)
    {
        _ = connection ?? throw new ArgumentNullException(nameof(connection));

        var table = TableFunction.New(connection, FunctionName, legacyEnabled);

        if (table is null)
        {
            var function = connection.CreateFunction(FunctionName);

            table = TableFunction.New(function, legacyEnabled);
        }

        return table is null ? throw new InvalidOperationException($"Function module '{FunctionName}' not supported") : table.NewExtractor(connection, this);
    }

    public IExtractor NewExtractor(ERPConnect.IR3Connection connection) => NewExtractor(connection, LegacySupport);

    public IExtractor NewExtractorLegacy(ERPConnect.IR3Connection connection) => NewExtractor(connection, true);


    /// <summary>
    /// Changes this definition for good: RowLimit 0 or 5000 becomes 1000, while 200 stays 200.
    /// RowsPerPackage is then set to the same value.
    /// </summary>
    public IResultTable RunPreview(ERPConnect.IR3Connection connection, ILog logger)
    {
        const int previewLimit = 1_000;

        if (previewLimit < RowLimit || RowLimit == 0)
        {
            // Writes the backing field directly; 1000 is positive, so the setter's checks would
            // not change it.
            rowLimit = previewLimit;
        }

        RowsPerPackage = RowLimit;

        IResultTable resultTable = null;

        var extractor = NewExtractor(connection);

        // Keeps the last table handed to the callback; if the extractor never calls back, the
        // result is null.
        extractor.Run(t => resultTable = t, logger);

        return resultTable;
    }


    /// <summary>
    /// Scans only WhereClause, not the block sequence. The name after each '@' is the run of
    /// letters, digits and underscores that follows it. An '@' with no such characters yields an
    /// empty name.
    /// </summary>
    public IEnumerable<WhereParam> ParseWhereParams()
    {
        var where = WhereClause;

        if (string.IsNullOrEmpty(where))
            yield break;

        var start = 0;

        for (int index; 0 <= (index = where.IndexOf('@', start));)
        {
            var skip = index + 1;

            var limit = where
                .Skip(skip)
                .TakeWhile(c => char.IsDigit(c) || char.IsLetter(c) || c == '_')
                .Count();

            var i = skip;

            var name = where.Substring(i, limit);

            start = i + limit;

            // Checks the span starting two characters before the name for a quote, to skip quoted
            // literals. For "A = @p1 AND B = '@x'", (5, "p1") is yielded, while "@x" is skipped
            // because the character before its '@' is a quote. The i < 2 test avoids a negative
            // Substring start.
            if (i < 2 || !where.Substring(i - 2, limit).Contains('\''))
                yield return new WhereParam(i, name);
        }
    }


    /// <summary>
    /// Asks EM_GET_NUMBER_OF_ENTRIES about the first table only, then reads TABROWS back from the
    /// same IT_TABLES row after Execute. A negative value is treated as an error code.
    /// </summary>
    public int EstimateRowsCount(ERPConnect.IR3Connection connection)
    {
        if (Tables is null || !Tables.Any())
            throw new InvalidOperationException("No tables added");

        var function = connection.CreateFunction("EM_GET_NUMBER_OF_ENTRIES");

        var tablesTable = function.Tables["IT_TABLES"];

        tablesTable.AddRow()["TABNAME"] = Tables[0].Name;

        function.Execute();

        var number_of_entries = (int)tablesTable.Rows[0]["TABROWS"];

        if (number_of_entries < 0)
        {
            throw new ERPConnect.ERPException($"Function Module 'EM_GET_NUMBER_OF_ENTRIES' returned error code: '{number_of_entries}'");
        }

        return number_of_entries;
    }


    /// <summary>
    /// Allowed only for the two custom read-table modules named below. The field changes are made
    /// on the CopyDeep result, not on this definition's own tables. Every field is deselected, then
    /// the first field of the first table is selected with a Count aggregate. The count is read
    /// from column 0 of row 0.
    /// </summary>
    public int CountRows(ERPConnect.IR3Connection connection, ILog logger = null)
    {
        if (!"Z_VALBETIA_READ_TABLE".Equals(FunctionName) && !"/VALBETIA/READ_TABLE".Equals(FunctionName))
        {
            throw new InvalidOperationException("Can only count rows when using /VALBETIA/READ_TABLE");
        }

        if (Tables is null)
        {
            return 0;
        }

        var copy = this.CopyDeep();

        foreach (var t in copy.Tables)
        {
            foreach (var field in t.Fields)
            {
                field.IsSelected = false;
            }
        }

        // Returns 0 when there are no tables or the first table has no fields.
        if (copy.Tables.FirstOrDefault()?.Fields.FirstOrDefault() is not { } selectedCountColumn)
        {
            return 0;
        }

        selectedCountColumn.IsSelected = true;
        selectedCountColumn.AggregateFunction = AggregateFunction.Count;

        var extractor = copy.NewExtractor(connection);

        var rowCount = 0;

        extractor.Run(new Action<IResultTable>(resultTable =>
        {
            resultTable.SelectedRowIndex = 0;

            // A null cell is counted as 0.
            rowCount = (int?)resultTable.GetValue(0) ?? 0;
        }), logger);

        return rowCount;
    }


    /// <summary>
    /// Makes the table order follow the incoming order. With existing [C, B] and incoming [B], B is
    /// merged and swapped to index 0, giving [B, C]. With existing [B, C] and incoming [A, B], A is
    /// inserted at 0, giving [A, B, C]. Existing tables missing from the incoming list remain after
    /// the matched ones. If Tables is null, the incoming list is adopted as-is, even when it is
    /// null.
    /// </summary>
    private void MergeTables(NamedList<Table> theirTables)
    {
        if (Tables is null)
        {
            Tables = theirTables;

            return;
        }

        if (theirTables is null || !theirTables.Any())
        {
            return;
        }

        var count = theirTables.Count;

        for (var i = 0; i < count; i++)
        {
            var source = theirTables[i];

            if (Tables.TryGetIndex(source.Name, out var foundIndex))
            {
                var found = Tables[foundIndex];

                found.Merge(source);
                if (i != foundIndex)
                {
                    Tables.SwitchPlaces(i, foundIndex);
                }
            }
            else
            {
                if (Tables.Count > i)
                {
                    Tables.Insert(i, source);
                }
                else
                {
                    Tables.Add(source);
                }
            }
        }
    }


    /// <summary>
    /// Applies only to the two custom modules. Turns off conversion on every field of every table
    /// that has conversion enabled but an empty routine name, not only on selected fields.
    /// </summary>
    public void DisableSuperfluousConversions()
    {
        if (!FunctionName.Equals("/VALBETIA/READ_TABLE") && !FunctionName.Equals("Z_VALBETIA_READ_TABLE"))
        {
            return;
        }

        var selectedFieldsWithConversion = Tables?
            .SelectMany(t => t.Fields)
            .Where(f => f.ConversionRoutineEnabled && string.IsNullOrEmpty(f.ConversionRoutine));

        // The ?. chain yields null when Tables is null, which this check catches.
        if (selectedFieldsWithConversion is null)
        {
            return;
        }

        foreach (var field in selectedFieldsWithConversion)
        {
            field.ConversionRoutineEnabled = false;
        }
    }


    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            case "functionName":
                FunctionName = reader.ReadString();
                break;
            case "rowLimit":
                RowLimit = reader.ReadInt32();
                break;
            case "rowsPerPackage":
                RowsPerPackage = reader.ReadInt32();
                break;
            case "whereClause":
                WhereClause = reader.ReadString();
                break;
            case "havingClause":
                HavingClause = reader.ReadString();
                break;
            case "tables":
                // Tables are merged into any existing list rather than replacing it; see
                // MergeTables.
                var tables = new NamedList<Table>();
                reader.AddObjects<Table>(tables);
                MergeTables(tables);
                break;
            case "joins":
                // Each join is created with a reference to this definition.
                Joins = reader.ReadObjects(() => new Join(this));
                break;
            case "runInBackgroundJob":
                RunInBackgroundJob = reader.ReadBoolean();
                break;
            case "backgroundJobTimeout":
                BackgroundJobTimeout = reader.ReadInt32();
                break;
            case "adjustCurrencyDecimals":
                AdjustsCurrencyDecimals = reader.ReadBoolean();
                break;
            case "whereSequence":
                var sequence = WhereBlocks;
                sequence.Clear();
                sequence.ReadJson(reader);
                // Rewrites references only if custom parameters were already read. WriteJsonFields
                // writes "complexRuntimeParameters" before "whereSequence", so JSON in that order
                // has them in place.
                if (TableParameterization.CustomParameters.Count > 0)
                {
                    TableParameterization.ReplaceSelectionParameterReferences();
                }
                break;
            case "scalarRuntimeParameters":
                // Scalar sets are wrapped into a complex set; WriteJsonFields never writes this
                // key.
                var scalarSet = reader.ReadObject<ScalarRuntimeParameterSet>();
                TableParameterization.SetParameters(new ComplexRuntimeParameterSet(scalarSet));
                break;
            case "complexRuntimeParameters":
                var complexSet = reader.ReadObject<ComplexRuntimeParameterSet>();
                TableParameterization.SetParameters(complexSet);
                break;
            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        base.WriteJsonFields(writer);

        // Writes the backing field, so the default module name is saved as null and read back as
        // the default.
        writer.Write("functionName",       this.functionName);
        writer.Write("rowLimit",           this.rowLimit);
        writer.Write("rowsPerPackage",     this.rowsPerPackage);
        writer.Write("whereClause",        this.WhereClause);
        writer.Write("havingClause",       this.HavingClause);
        writer.Write("runInBackgroundJob", RunInBackgroundJob);
        writer.Write("backgroundJobTimeout", BackgroundJobTimeout);
        writer.Write("adjustCurrencyDecimals", this.adjustsCurrencyDecimals);
        writer.Write("tables",             this.Tables?.Cast<IJsonSerializable>());
        writer.Write("joins",              this.Joins?.Cast<IJsonSerializable>());
        writer.Write("complexRuntimeParameters", this.TableParameterization.CustomParameters);
        writer.Write("whereSequence", this.WhereBlocks);
    }


    // ReSharper disable once InconsistentNaming
    public object ObjectCopyDeep()
    {
        // Copies functionName directly to keep a null default; the int properties go through their
        // setters, which rebuild the same null-for-default storage.
        var copy = new TableExtractionDefinition
        {
            functionName = this.functionName,
            HavingClause = this.HavingClause,
            OrderByClause = this.OrderByClause,
            RowLimit = this.RowLimit,
            RowOffset = this.RowOffset,
            RowsPerPackage = this.RowsPerPackage,
            Tables = this.Tables.CopyDeep(),
            UpdatesMetadata = this.UpdatesMetadata,
            WhereClause = this.WhereClause,
            WhereBlocks = this.WhereBlocks.CopyDeep(),
            RunInBackgroundJob = this.RunInBackgroundJob,
            BackgroundJobTimeout = this.BackgroundJobTimeout,
            AdjustsCurrencyDecimals = this.AdjustsCurrencyDecimals,
        };

        // Replaces the parameterization the constructor bound to the new copy with one built from
        // this definition's.
        copy.TableParameterization = new TableParameterization(copy, this.TableParameterization);

        if (this.Joins is not null)
        {
            copy.Joins = new List<Join>(this.Joins.Count);

            foreach (var join in this.Joins)
            {
                // Joins are rebuilt so that each refers to the copy instead of to this definition.
                copy.Joins.Add(join.CopyDeepAndUpdateReferences(copy));
            }
        }

        return copy;
    }

    /// <summary>
    /// Yields table names in list order, or nothing when Tables is null.
    /// </summary>
    public IEnumerable<string> CollectSapObjectNames()
    {
        if (this.Tables is null)
            yield break;

        foreach (var table in this.Tables)
            yield return table.Name;
    }
}

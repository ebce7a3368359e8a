using System;
using System.Collections.Generic;
using JsonSubTypes;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Apps.DataModel
{
    /// <summary>
    /// A foreign key in a table, pointing to a primary key in another table.
    /// </summary>
    /// <param name="Table">The table where the foreign key is stored.</param>
    /// <param name="Column">The column id of the foreign key.</param>
    public record DataModelForeignKeyDto(string Table, ColumnId Column);

    /// <summary>
    /// Base class for data model tables.
    /// When deserializing, make sure to <b>register all direct inheritors as known sub types with JsonSubTypes</b>
    /// and JsonConvert.DefaultSettings must be set to the default converter configured in Packages/V2023_5/ServiceCore.cs
    /// which takes care of setting the ColumnId casing policies correctly
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), nameof(Type))]
    [JsonSubtypes.KnownSubType(typeof(DataModelTableDto), DataModelTableType.Object)]
    [JsonSubtypes.KnownSubType(typeof(DataModelEventDto), DataModelTableType.Event)]
    [JsonSubtypes.KnownSubType(typeof(DataModelProcessTableDto), DataModelTableType.Process)]
    [JsonSubtypes.FallBackSubType(typeof(DataModelTableDto))]
    public abstract record DataModelTableDtoBase(string Name, HashSet<DataModelForeignKeyDto> ForeignKeys, ColumnId? PrimaryKey)
    {
        /// <summary>
        /// JsonSubtypes reads this property's serialized value to pick the concrete record when
        /// reading, so each subtype must return the value it is registered under above. A missing
        /// or unregistered value falls back to DataModelTableDto.
        /// </summary>
        public abstract DataModelTableType Type { get; }
    };

    /// <summary>
    ///  Subtypes used to generalize the data model of an app (eg. app.DataModel and app.PreviewDataModel)
    ///  independently of the implementation used at each site.
    ///  This class is used for object tables (regular tables in the data model, not events, not process mining tables)
    /// </summary>
    public record DataModelTableDto(string Name, HashSet<DataModelForeignKeyDto> ForeignKeys, ColumnId? PrimaryKey) : DataModelTableDtoBase(Name, ForeignKeys, PrimaryKey)
    {
        /// <summary>
        /// Object is registered to this record, so object tables keep their kind when written and
        /// read back. Tables read through the fallback also report Object here.
        /// </summary>
        public override DataModelTableType Type => DataModelTableType.Object;
    }

}

using System;
using Wellano.Json;
using System.Linq;
using System.Collections.Generic;
using Wellano.Extractors.Conversion;
using Wellano.Common;
using ERPConnect;

namespace Wellano.Extractors.Common
{
	///<summary>Holds wether the mapping is enabled or not</summary>
    public sealed class ColumnMapping : IJsonSerializable
    {
        /// <summary>
        /// Indicates if column mapping is enabled by default
        /// </summary>
        public bool IsEnabled { get; set; }
        /// <summary>
        /// The actual mappings
        /// </summary>
        public IList<ColumnMap> Mappings { get; private set; }

		public ColumnMapping()
        {
            Mappings = new List<ColumnMap>();
        }

        /// <summary>
        /// Passes when Mappings is empty. Contains uses the list's equality, which for strings is
        /// case-sensitive.
        /// </summary>
        void ValidateAllMappingsHaveDestination(IList<string> destinationColumns)
        {
            if(!Mappings.All(colMap => destinationColumns.Contains(colMap.DestinationColumnName)))
            {
                throw new ColumnMappingInvalidSettingsException("One or more destination mapped columns do not exist in the destination, please check the mapping settings");
            }
        }

        /// <summary>
        /// Every destination column needs a map. A map with a source name must match a source
        /// column's converted Name, not its TechnicalName. If there are duplicates, the first match
        /// wins.
        /// </summary>
        internal void ValidateMapping(IList<ResultColumn> sourceColumns, IList<string> destinationColumns)
        {
            //the following two checks ensure the mapping dictionary is correct based on the source and destination table structure
            ValidateAllMappingsHaveDestination(destinationColumns);

            // An empty destination list passes only when Mappings is also empty, because of the
            // check above.
            foreach (string destinationColumn in destinationColumns)
            {
                var colMap = Mappings.FirstOrDefault(f => f.DestinationColumnName == destinationColumn);
                if (colMap == null)
                {
                    throw new ColumnMappingInvalidSettingsException("The destination column [" + destinationColumn + "] is not mapped, please check the mapping settings");
                }

                // A null source name means the destination gets a null column, so there is no
                // source to look up.
                if (colMap.SourceColumnName != null)//user desired to get the mapping from a source column
                {
                    var sourceCol = sourceColumns.FirstOrDefault(sourceCol => sourceCol.Name == colMap.SourceColumnName);
                    if (sourceCol == null)
                    {
                        throw new ColumnMappingInvalidSettingsException("The mapped source column [" + colMap.SourceColumnName + "] does not exist in this extraction, please check the mapping settings");
                    }
                }
            }
        }
        /// <summary>
        /// Gets the list of <code>ResultColumn</code> objects based on the mapping settings
        /// </summary>
        /// <param name="sourceColumns">The original <code>ResultColumn</code> objects to evaluate</param>
        /// <param name="destinationColumns">The destination column names</param>
        /// <returns>The mapped columns</returns>
        public IList<ResultColumn> GetMappedResultColumns(IList<ResultColumn> sourceColumns, IList<string> destinationColumns)
        {
            ValidateAllMappingsHaveDestination(destinationColumns);
            var resultMappedCols = new List<ResultColumn>(destinationColumns.Count);

            foreach (var destinationColumn in destinationColumns)
            {
                var colMap = Mappings.FirstOrDefault(i => i.DestinationColumnName == destinationColumn);

                if (colMap == null)
                {
                    throw new ColumnMappingInvalidSettingsException("The destination column [" + destinationColumn + "] is not mapped to any source, please check the mapping settings");
                }
                if (colMap.SourceColumnName != null)//user desired to get the mapping from a source column
                {
                    var sourceCol = sourceColumns.FirstOrDefault(sourceCol => sourceCol.Name == colMap.SourceColumnName);
                    if (sourceCol == null)
                    {
                        throw new ColumnMappingInvalidSettingsException("The mapped source column [" + colMap.SourceColumnName + "] does not exist in this extraction, please check the mapping settings");
                    }
                    resultMappedCols.Add(sourceCol);//mapping found
                }
                else//user desired a null column instead, so add it as string null
                {
                    // The placeholder is CHAR with length 0, which New maps to StringLengthMax.
                    // Its name is the destination column name.
                    var converter = new ColumnNameConverter(null, '\0', ColumnNameStyle.Code);
                    resultMappedCols.Add(ResultColumn.New(converter, colMap.DestinationColumnName, "Column null mapped", "", AbapType.Char, 0, 0, false));
                }
            }
            return resultMappedCols;
        }

        public bool ReadJson(JsonReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            reader.ReadObjectStart();
            for (var member = reader.ReadName(); member != null; member = reader.ReadName())
            {
                switch (member)
                {
                    case "mappings":
                        // The cast throws InvalidCastException unless ReadObjects returns a
                        // List<ColumnMap>. If the member is absent, the existing list is kept.
                        Mappings = (List<ColumnMap>)reader.ReadObjects<ColumnMap>();
                        break;
                    case "isEnabled":
                        IsEnabled = reader.ReadBoolean();
                        break;
                    default:
                        // Unknown members are skipped, so files with extra members still load.
                        reader.Skip();
                        break;
                }
            }
            return true;
        }

        public void WriteJson(JsonWriter writer)
        {
            writer.WriteObjectStart();
            writer.Write("isEnabled", IsEnabled);
            writer.Write("mappings", Mappings);
            writer.WriteObjectEnd();
        }
    }
    /// <summary>
    /// Represent the design of a column map in the JSON
    /// used also to map back and forth column name between source and destination
    /// </summary>
    public sealed class ColumnMap : IJsonSerializable
    {
        /// <summary>
        /// The source column name in the current extraction mapping
        /// </summary>
        public string SourceColumnName { get; set; }
        /// <summary>
        /// The destination result final column name
        /// </summary>
        public string DestinationColumnName { get; private set; } = string.Empty;

        public ColumnMap()
        {
        }

        /// <summary>
        /// SourceColumnName stays null, which mapping treats as a null column.
        /// </summary>
        public ColumnMap(string destinationColumnName)
        {
            DestinationColumnName = destinationColumnName;
        }

        public ColumnMap(string destinationColumnName, string sourceColumnName)
        {
            SourceColumnName = sourceColumnName;
            DestinationColumnName = destinationColumnName;
        }

        public bool ReadJson(JsonReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            // Returns false without reading any members when no object starts here.
            if (!reader.ReadObjectStart())
                return false;
            for (var member = reader.ReadName(); member != null; member = reader.ReadName())
            {
                switch (member)
                {
                    case "sourceColumnName":
                        SourceColumnName = reader.ReadString();
                        break;
                    case "destinationColumnName":
                        // If this member is absent, the name stays empty, and an empty name only
                        // matches an empty destination column.
                        DestinationColumnName = reader.ReadString();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            return true;
        }

        public void WriteJson(JsonWriter writer)
        {
            writer.WriteObjectStart();
            writer.Write("sourceColumnName", SourceColumnName);
            writer.Write("destinationColumnName", DestinationColumnName);
            writer.WriteObjectEnd();
        }
    }
}

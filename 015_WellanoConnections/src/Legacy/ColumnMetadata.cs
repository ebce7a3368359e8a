/*
 * Describes one column of an ABAP result (name, description, type, length, decimal count, key and
 * selection flags) and reads and writes it as JSON. Description, type, decimal count and both
 * flags store null for their default values, and the properties turn null back into defaults.
 * Types in ABAPTypeToLengthMap have a fixed length, so no explicit length is kept for them.
 * Factory methods choose the type and whether length and decimal count apply. The Determine
 * methods pass the resulting values to AbapColumn.
 */
using ERPConnect;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Connections.Legacy
{
    public class ColumnMetadata : IDeepCopyable, IJsonSerializable
    {
        // === Constructors ===

        public ColumnMetadata()
        {
        }

        /// <summary>
        /// Copies the backing fields directly rather than through the setters, so the copy keeps
        /// exactly the stored nulls and no normalisation runs again. ObjectCopyDeep relies on it.
        /// </summary>
        protected ColumnMetadata(ColumnMetadata copyFrom)
            : this()
        {
            if (copyFrom is null)
                throw new ArgumentNullException(nameof(copyFrom));

            this.abapType = copyFrom.abapType;
            this.decimalCount = copyFrom.decimalCount;
            this.Description = copyFrom.Description;
            this.length = copyFrom.length;
            this.name = copyFrom.name;
            this.isPrimaryKey = copyFrom.isPrimaryKey;
            this.isSelected = copyFrom.isSelected;
        }

        /// <summary>
        /// Root of the chained constructors: a null or empty name throws ArgumentException. The
        /// type is set here, before any chained constructor sets Length or DecimalCount, whose
        /// setters both read the type.
        /// </summary>
        private ColumnMetadata(string name, string description, AbapType abapType)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Parameter cannot be null or empty", nameof(name));

            this.Name = name;
            this.Description = description;
            this.ABAPType = abapType;
        }

        /// <summary>
        /// Runs after the type is set; for a fixed-length type such as Date, the given length is
        /// dropped and reads back as 8.
        /// </summary>
        private ColumnMetadata(string name, string description, AbapType abapType, int length)
            : this(name, description, abapType)
        {
            this.Length = length;
        }

        /// <summary>
        /// The decimal count is kept only for PackedNumber and when it is not zero; otherwise it
        /// reads back 0.
        /// </summary>
        public ColumnMetadata(string name, string description, AbapType abapType, int length, int decimalCount)
            : this(name, description, abapType, length)
        {
            this.DecimalCount = decimalCount;
        }

        public ColumnMetadata(string name, string description, AbapType abapType, int length, int decimalCount, bool isPrimaryKey)
            : this(name, description, abapType, length, decimalCount)
        {
            this.IsPrimaryKey = isPrimaryKey;
        }

        // Not None.
        private static readonly Dictionary<AbapType, int> ABAPTypeToLengthMap = new Dictionary<AbapType, int>(8)
        {
            { AbapType.ByteSequenceOfVariableLength, 0 },
            { AbapType.Date, 8 },
            { AbapType.FloatingPoint, 8 },
            { AbapType.FourByteInteger, 4 },
            { AbapType.OneByteInteger, 1 },
            { AbapType.Time, 6 },
            { AbapType.TwoByteInteger, 2 },
            { AbapType.UCString, 8 },
        };

        /// <summary>
        /// An unset name reads as an empty string.
        /// </summary>
        public string Name
        {
            get => name ?? string.Empty;

            set => this.name = Wellano.Common.StringHelper.TrimNull(value);
        }

        /// <summary>
        /// Empty and null are both stored as null, so both read back as empty.
        /// </summary>
        public string Description
        {
            get => this.description ?? string.Empty;

            set => this.description = string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// None clears the type to null, and a null type reads as default(AbapType). A fixed-length
        /// type discards any stored length because the map supplies it. Changing the type leaves
        /// decimalCount untouched.
        /// </summary>
        public AbapType ABAPType
        {
            get => this.abapType ?? default;

            internal set
            {
                if (value == AbapType.None)
                {
                    this.abapType = null;
                    return;
                }

                if (ABAPTypeToLengthMap.ContainsKey(value))
                    this.length = null;

                this.abapType = value;
            }
        }

        /// <summary>
        /// Read order: an explicit length, then the map's length for the type, then 0. For example,
        /// Date reads 8, and a CharacterString never given a length reads 0.
        /// </summary>
        public int Length
        {
            get
            {
                if (this.length != null)
                    return this.length.Value;

                if (ABAPTypeToLengthMap.TryGetValue(this.ABAPType, out var length))
                    return length;

                return 0;
            }

            // For fixed-length types any value, even a negative one, is discarded. Otherwise a
            // negative value throws and 0 is stored as 0.
            internal set
            {
                if (ABAPTypeToLengthMap.ContainsKey(this.ABAPType))
                    this.length = null;
                else if (value < 0)
                    throw new ArgumentException("Parameter cannot be negative", nameof(value));
                else
                    this.length = value;
            }
        }

        public int DecimalCount
        {
            get => this.decimalCount ?? 0;

            // Zero, or any type other than PackedNumber, leaves the count null, so -1 on a Date
            // column does not throw. The check reads the current type, so the type must be set
            // first; the constructors and WriteJsonFields both put it before the count.
            internal set
            {
                if (value == 0)
                    this.decimalCount = null;
                else if (this.ABAPType != AbapType.PackedNumber)
                    this.decimalCount = null;
                else if (value < 0)
                    throw new ArgumentException("Parameter cannot be negative", nameof(value));
                else
                    this.decimalCount = value;
            }
        }

        /// <summary>
        /// Only true is stored; false is kept as null.
        /// </summary>
        public bool IsPrimaryKey
        {
            get => this.isPrimaryKey != null;

            set => this.isPrimaryKey = value ? true : (bool?)null;
        }

        /// <summary>
        /// Stored inverted: a column counts as selected unless false was set. A new instance is
        /// therefore selected, and only false is stored.
        /// </summary>
        public bool IsSelected
        {
            get => this.isSelected == null;

            set => this.isSelected = value ? (bool?)null : false;
        }

        /// <summary>
        /// Factories pass a length only for types the map does not fix. The variable-length
        /// factories take no length and read back 0.
        /// </summary>
        public static ColumnMetadata NewByteSequence(string name, string description, int length)
        {
            return new ColumnMetadata(name, description, AbapType.ByteSequence, length);
        }

        public static ColumnMetadata NewByteSequenceOfVariableLength(string name, string description)
        {
            return new ColumnMetadata(name, description, AbapType.ByteSequenceOfVariableLength);
        }

        public static ColumnMetadata NewCharacterString(string name, string description, int length)
        {
            return new ColumnMetadata(name, description, AbapType.CharacterString, length);
        }

        public static ColumnMetadata NewCharacterStringOfVariableLength(string name, string description)
        {
            return new ColumnMetadata(name, description, AbapType.CharacterStringOfVariableLength);
        }

        public static ColumnMetadata NewDate(string name, string description)
        {
            return new ColumnMetadata(name, description, AbapType.Date);
        }

        public static ColumnMetadata NewFloatingPoint(string name, string description)
        {
            return new ColumnMetadata(name, description, AbapType.FloatingPoint);
        }

        public static ColumnMetadata NewFourByteInteger(string name, string description)
        {
            return new ColumnMetadata(name, description, AbapType.FourByteInteger);
        }

        public static ColumnMetadata NewNumericCharacterString(string name, string description, int length)
        {
            return new ColumnMetadata(name, description, AbapType.NumericCharacterString, length);
        }

        public static ColumnMetadata NewOneByteInteger(string name, string description)
        {
            return new ColumnMetadata(name, description, AbapType.OneByteInteger);
        }

        /// <summary>
        /// The only factory with a decimal count; for example, length 13 with 2 decimals reads back
        /// as 13 and 2.
        /// </summary>
        public static ColumnMetadata NewPackedNumber(string name, string description, int length, int decimalCount)
        {
            return new ColumnMetadata(name, description, AbapType.PackedNumber, length, decimalCount);
        }

        public static ColumnMetadata NewTime(string name, string description)
        {
            return new ColumnMetadata(name, description, AbapType.Time);
        }

        public static ColumnMetadata NewTwoByteInteger(string name, string description)
        {
            return new ColumnMetadata(name, description, AbapType.TwoByteInteger);
        }

        /// <summary>
        /// Fixed-length types ignore the legacy value and return the map length. Character and
        /// packed types keep the value, a byte sequence halves it, and any other type gives null.
        /// </summary>
        public static int? LegacyLengthToColumnLength(int legacyLength, AbapType abapType)
        {
            if (ABAPTypeToLengthMap.TryGetValue(abapType, out var length))
            {
                return length;
            }

            switch (abapType)
            {
                case AbapType.CharacterString:
                case AbapType.NumericCharacterString:
                case AbapType.CharacterStringOfVariableLength:
                    return legacyLength;

                case AbapType.PackedNumber:
                    return legacyLength;

                case AbapType.ByteSequence:
                    length = legacyLength / 2; // "In Hex models, each character is equivalent to half a byte of data."
                    // Integer division: 10 hex characters give 5 bytes, while 0 or 1 give 0, which
                    // is raised to a minimum of 1.
                    return length == 0 ? 1 : length;
            }

            return null;
        }

        /// <summary>
        /// Uses the Length property, so fixed-length types contribute their map value here, as in
        /// the byte and DDIC variants below.
        /// </summary>
        public int DetermineDisplayLength()
        {
            return AbapColumn.ToStringLength(this.ABAPType, this.Length, this.DecimalCount);
        }

        public int DetermineByteLength(bool isUnicodeSystem)
        {
            return AbapColumn.ToByteLength(this.ABAPType, this.Length, isUnicodeSystem);
        }

        public int DetermineDdicLength()
        {
            return AbapColumn.ToDdicLength(this.ABAPType, this.Length);
        }

        /// <summary>
        /// Always builds a plain ColumnMetadata, so a subclass that does not override this loses
        /// its own type in the copy.
        /// </summary>
        public virtual object ObjectCopyDeep()
        {
            return new ColumnMetadata(this);
        }

        /// <summary>
        /// The column is named by Name, with the .NET type AbapColumn maps the ABAP type to.
        /// </summary>
        public DataColumn NewDataColumn()
        {
            return new DataColumn(this.Name, AbapColumn.ToDotNetType(this.ABAPType));
        }

        // ----

        protected virtual void ReadJsonProperty(string member, JsonReader reader)
        {
            // Values go through the property setters, so their normalisation applies. A length
            // read after a fixed-length abapType is dropped, and decimalCount is dropped unless
            // abapType was already read as PackedNumber. Unknown members are skipped.
            if (string.IsNullOrEmpty(member))
                throw new ArgumentException("cannot be null or empty", nameof(member));

            if (reader is null)
                throw new ArgumentNullException(nameof(reader));

            switch (member)
            {
                case "abapType": this.ABAPType = reader.ReadEnum<AbapType>(); break;
                case "decimalCount": this.DecimalCount = reader.ReadInt32(); break;
                case "description": this.Description = reader.ReadString(); break;
                case "isPrimaryKey": this.IsPrimaryKey = reader.ReadBoolean(); break;
                case "isSelected": this.IsSelected = reader.ReadBoolean(); break;
                case "length": this.Length = reader.ReadInt32(); break;
                case "name": this.Name = reader.ReadString(); break;
                default: reader.Skip(); break;
            }
        }

        protected virtual void WriteJsonFields(JsonWriter writer)
        {
            if (writer is null)
                throw new ArgumentNullException(nameof(writer));

            // Writes the raw nullable fields, not the properties, with abapType first, so reading
            // the output back sets the type before length and decimalCount.
            writer.Write("abapType", this.abapType);
            writer.Write("decimalCount", this.decimalCount);
            writer.Write("description", this.description);
            writer.Write("isPrimaryKey", this.isPrimaryKey);
            writer.Write("isSelected", this.isSelected);
            writer.Write("length", this.length);
            writer.Write("name", this.name);
        }

        public bool ReadJson(JsonReader reader)
        {
            if (reader is null)
                throw new ArgumentNullException(nameof(reader));

            // Returns false without changing anything when no object starts; otherwise it reads
            // members until ReadName gives null.
            if (!reader.ReadObjectStart())
                return false;

            // Members missing from the JSON keep the instance's current values; nothing is reset
            // first.
            for (string? member; (member = reader.ReadName()) != null; )
            {
                this.ReadJsonProperty(member, reader);
            }

            return true;
        }

        public void WriteJson(JsonWriter writer)
        {
            if (writer is null)
                throw new ArgumentNullException(nameof(writer));

            writer.WriteObjectStart();

            // Overrides of WriteJsonFields add their members inside this same object.
            this.WriteJsonFields(writer);

            writer.WriteObjectEnd();
        }

        /// <summary>
        /// Nullable backing fields: null stands for the default the properties return.
        /// </summary>
        private string? description;
        private AbapType? abapType;
        private int? decimalCount;
        private string? name;
        private int? length;
        private bool? isPrimaryKey;
        private bool? isSelected;
    }
}

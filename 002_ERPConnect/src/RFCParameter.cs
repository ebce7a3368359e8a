namespace ERPConnect
{
    /// <summary>
    /// A named parameter of a function: a scalar of an RFC type, a structure or a table. Assigned
    /// values are converted to the parameter's type.
    /// </summary>
    public class RFCParameter
    {
        private object paramValue;

        public RFCParameter(string name, RFCTYPE type)
            : this(name, type, GetLength(type), 0)
        {
        }

        public RFCParameter(string name, RFCTYPE type, int length)
            : this(name, type, length, 0)
        {
        }

        public RFCParameter(string name, RFCTYPE type, int length, int decimals)
        {
            Name = name;
            Type = type;
            Length = length;
            Decimals = decimals;
            paramValue = RFCValue.Default(type);
        }

        public RFCParameter(string name, RFCTYPE type, int length, int decimals, object value)
            : this(name, type, length, decimals)
        {
            ParamValue = value;
        }

        /// <summary>
        /// A structured parameter whose value is an empty row of the given columns.
        /// </summary>
        public RFCParameter(string name, RFCTableColumnCollection columns)
            : this(name, RFCTYPE.STRUCTURE, columns.RowLength, 0, new RFCStructure(columns))
        {
        }

        public string Name { get; }

        public RFCTYPE Type { get; }

        public int Length { get; }

        public int Decimals { get; }

        public object ParamValue
        {
            get => paramValue;
            set => paramValue = RFCValue.Coerce(Type, value);
        }

        /// <summary>
        /// The columns of a structure or table parameter, null for scalars.
        /// </summary>
        public RFCTableColumnCollection? Columns => paramValue switch
        {
            RFCStructure structure => structure.Columns,
            RFCTable table => table.Columns,
            _ => null,
        };

        /// <summary>
        /// The byte length of the fixed-size types; 0 for the others, whose length the caller
        /// gives.
        /// </summary>
        /// <exception cref="InvalidCastException">The value is no structure.</exception>
        public RFCStructure ToStructure() => (RFCStructure)paramValue;

        /// <exception cref="InvalidCastException">The value is no table.</exception>
        public RFCTable ToTable() => (RFCTable)paramValue;

        public static int GetLength(RFCTYPE type) => type switch
        {
            RFCTYPE.INT1 => 1,
            RFCTYPE.INT2 => 2,
            RFCTYPE.INT => 4,
            RFCTYPE.TIME => 6,
            RFCTYPE.INT8 or RFCTYPE.FLOAT or RFCTYPE.UTCLONG or RFCTYPE.DECF16 or RFCTYPE.DATE => 8,
            RFCTYPE.STRING or RFCTYPE.XSTRING => 8,
            RFCTYPE.DECF34 => 16,
            _ => 0,
        };

        public RFCParameter Clone()
        {
            var value = paramValue switch
            {
                RFCStructure structure => structure.Clone(),
                RFCTable table => table.Clone(),
                _ => paramValue,
            };
            return new RFCParameter(Name, Type, Length, Decimals, value);
        }

        public override string ToString() => $"{Name}={paramValue}";
    }
}

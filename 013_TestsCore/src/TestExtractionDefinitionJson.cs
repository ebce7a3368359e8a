/*
 * Holds an extraction definition as a JSON text constant for tests. The text is a C# verbatim
 * string, so each doubled quote stands for one quote character in the JSON. It describes one
 * table, ZDEMO_DATETIME, marked as not a view, with nine fields of period, date, time and
 * timestamp ABAP types, an empty complexRuntimeParameters object and a where sequence that filters
 * on the row number.
 */
namespace Tests.Core
{
    /// <summary>
    /// In the where sequence, column tokens name the column as table~field, Operator and
    /// BoolOperator tokens carry one value, and Literal tokens carry two, a literal kind and the
    /// value as a string, such as Number then "10". Every field object has name, description,
    /// abapType, conversionExit and isClientField entries, with isClientField false on all nine.
    /// The class and its constant are internal, so only this assembly can refer to them.
    /// </summary>
    internal static class TestExtractionDefinitionJson
    {
        /// <summary>
        /// Reads ZDEMO_DATETIME through Z_VALBETIA_READ_TABLE, not as a background job. The where
        /// sequence is a list of tokens in order, each array holding a token kind and its values,
        /// and it reads as ROWNUMBER &gt; 0 And ROWNUMBER &lt;= 10, which limits the result to at
        /// most rows 1 to 10. Every field has isSelected true except UTCLONG, which has no
        /// isSelected entry. Only ROWNUMBER is marked as a primary key and gives a formattedLength.
        /// </summary>
        public const string ZDemoDateTime = @"{
    ""functionName"": ""Z_VALBETIA_READ_TABLE"",
    ""runInBackgroundJob"": false,
    ""backgroundJobTimeout"": 180,
    ""tables"": 
    [
        {
            ""name"": ""ZDEMO_DATETIME"",
            ""description"": ""Test data - date and time"",
            ""isView"": false,
            ""fields"": 
            [
                {
                    ""name"": ""ROWNUMBER"",
                    ""description"": ""Surrogate key"",
                    ""abapType"": ""FourByteInteger"",
                    ""isPrimaryKey"": true,
                    ""isSelected"": true,
                    ""formattedLength"": 11,
                    ""conversionExit"": """",
                    ""isClientField"": false
                },
                {
                    ""name"": ""ACCP"",
                    ""description"": ""Posting period in the form YYYYMM"",
                    ""abapType"": ""PostingPeriod"",
                    ""isSelected"": true,
                    ""conversionExit"": """",
                    ""isClientField"": false
                },
                {
                    ""name"": ""DATS"",
                    ""description"": ""Date in the format YYYYMMDD"",
                    ""abapType"": ""Date"",
                    ""isSelected"": true,
                    ""conversionExit"": """",
                    ""isClientField"": false
                },
                {
                    ""name"": ""DATN"",
                    ""description"": ""Date in internal format of database"",
                    ""abapType"": ""Date"",
                    ""isSelected"": true,
                    ""conversionExit"": """",
                    ""isClientField"": false
                },
                {
                    ""name"": ""TIMS"",
                    ""description"": ""Time in the format HHMMSS"",
                    ""abapType"": ""Time"",
                    ""isSelected"": true,
                    ""conversionExit"": """",
                    ""isClientField"": false
                },
                {
                    ""name"": ""TIMN"",
                    ""description"": ""Time in internal format of database"",
                    ""abapType"": ""Time"",
                    ""isSelected"": true,
                    ""conversionExit"": """",
                    ""isClientField"": false
                },
                {
                    ""name"": ""TIMESTAMP"",
                    ""description"": ""UTC Time Stamp in Short Form (YYYYMMDDhhmmss)"",
                    ""abapType"": ""DecimalTimeStampSeconds"",
                    ""isSelected"": true,
                    ""conversionExit"": """",
                    ""isClientField"": false
                },
                {
                    ""name"": ""TIMESTAMPL"",
                    ""description"": ""UTC Time Stamp in Long Form (YYYYMMDDhhmmssmmmuuun)"",
                    ""abapType"": ""DecimalTimeStampTicks"",
                    ""isSelected"": true,
                    ""conversionExit"": """",
                    ""isClientField"": false
                },
                {
                    ""name"": ""UTCLONG"",
                    ""description"": ""Time stamp (exact to 100 ns)"",
                    ""abapType"": ""NativeTimeStamp"",
                    ""conversionExit"": """",
                    ""isClientField"": false
                }
            ]
        }
    ],
    ""complexRuntimeParameters"": {
    },
    ""whereSequence"": [
        [
            ""ColumnName"",
            ""ZDEMO_DATETIME~ROWNUMBER""
        ],
        [
            ""Operator"",
            ""GreaterThan""
        ],
        [
            ""Literal"",
            ""Number"",
            ""0""
        ],
        [
            ""BoolOperator"",
            ""And""
        ],
        [
            ""ColumnName"",
            ""ZDEMO_DATETIME~ROWNUMBER""
        ],
        [
            ""Operator"",
            ""LessOrEqual""
        ],
        [
            ""Literal"",
            ""Number"",
            ""10""
        ]
    ]
}";
    }
}

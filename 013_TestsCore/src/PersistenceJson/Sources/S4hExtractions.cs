/*
 * Holds sample extraction definitions as JSON text in compile-time string constants, with no code
 * here that reads or builds them. The text comes in three shapes. Table reads list "tables" with
 * "fields", a row limit and an optional filter. One definition lists "columns" with selections.
 * One report definition cuts output into fixed columns. Several constants come in pairs that share
 * every key and value but one, such as a selected flag or the way a filter is written, so keeping
 * such a pair in step matters when either one is edited. Nothing is shared between the constants
 * beyond their text, and no order of use applies.
 */
namespace Tests.Core.PersistenceJson.Sources;

#pragma warning disable SA1107
#pragma warning disable SA1508

/// <summary>
/// Only const strings live here. The C# compiler copies a const value into every assembly that uses
/// it, so a change reaches callers only when they are rebuilt. Each value is a C# raw string
/// literal whose closing quotes sit at column zero. No indentation is stripped, so the JSON keeps
/// its own spaces. The value runs from the line after the opening quotes to the line before the
/// closing ones, without a trailing newline.
/// </summary>
public static class S4hExtractions
{
	/// <summary>
	/// Reads table ZDEMO_CHAR through function Z_VALBETIA_READ_TABLE with a row limit of 3 and no
	/// filter: both "scalarRuntimeParameters" and "whereSequence" are empty. All eight fields are
	/// selected, and only ROWNUMBER is flagged as primary key. The two integer fields, ROWNUMBER
	/// and LCHR_LIMIT, give "formattedLength" 11 and no "length". Each character field gives
	/// "length" and no "formattedLength". These eight names are the same eight marked selected in
	/// ZDemoCharAttr, and ZDemoCharSlimListParam repeats this field list unchanged.
	/// </summary>
	public const string ZDemoCharSlim = """
{
    "functionName": "Z_VALBETIA_READ_TABLE",
    "rowLimit": 3,
    "runInBackgroundJob": false,
    "backgroundJobTimeout": 180,
    "tables": 
    [
        {
            "name": "ZDEMO_CHAR",
            "description": "Test data - characters",
            "isView": false,
            "fields": 
            [
                {
                    "name": "ROWNUMBER",
                    "description": "Surrogate key",
                    "abapType": "FourByteInteger",
                    "isPrimaryKey": true,
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "NUMC1",
                    "description": "Numeric character string, 1 character",
                    "abapType": "NumericCharacterString",
                    "length": 1,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "NUMC42",
                    "description": "Numeric character string, 42 characters",
                    "abapType": "NumericCharacterString",
                    "length": 42,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "CHAR1",
                    "description": "Character string, max. 1 characters (space-padded)",
                    "abapType": "CharacterString",
                    "length": 1,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "CHAR42",
                    "description": "Character string, max. 42 characters (space-padded)",
                    "abapType": "CharacterString",
                    "length": 42,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "SSTRING1",
                    "description": "Character string, max. 1 character (space-padded/dynamic)",
                    "abapType": "CharacterStringOfVariableLength",
                    "length": 1,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "SSTRING42",
                    "description": "Character string, max. 42 characters (space-padded/dynamic)",
                    "abapType": "CharacterStringOfVariableLength",
                    "length": 42,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "LCHR_LIMIT",
                    "description": "Maximum length of LCHR",
                    "abapType": "FourByteInteger",
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                }
            ]
        }
    ],
    "scalarRuntimeParameters": {
    },
    "whereSequence": [
    ]
}
""";

	/// <summary>
	/// Unlike the table reads, this definition has no function name or row limit. It lists
	/// "columns" rather than "fields", each with "outputLength" and "selectionPermission". It adds
	/// a "guid", "semantics", "context" and "mode" Full, with full but not delta support. Of its
	/// seventeen columns, eight carry "isSelected": true, the same eight as in ZDemoCharSlim; the
	/// other nine leave the key out. ROWNUMBER holds the only selection: "include" false, value
	/// "20", option GreaterThan. For CHAR and NUMC columns "outputLength" equals "length", so
	/// CHAR42 gives 42. Every SSTRING and STRING column gives 1333 instead: SSTRING1 has length 1
	/// but output length 1333, and the STRING columns give no "length" at all.
	/// </summary>
	public const string ZDemoCharAttr = """
{
    "name": "ZDEMO_CHAR_ATTR",
    "description": "demo chars",
    "guid": "89456cd8-cb7b-40ae-8de0-3ec12c2a471a",
    "hierarchy": "",
    "semantics": "MasterDataOrAttributes",
    "context": "SAPI",
    "supportsFull": true,
    "supportsDelta": false,
    "mode": "Full",
    "transferDataOnDeltaInit": false,
    "columns": 
    [
        {
            "name": "ROWNUMBER",
            "description": "Surrogate key",
            "abapType": "FourByteInteger",
            "isPrimaryKey": true,
            "isSelected": true,
            "selectionPermission": "Equals, Between",
            "selections": 
            [
                {
                    "include": false,
                    "value": "20",
                    "option": "GreaterThan"
                }
            ],
            "outputLength": 11
        },
        {
            "name": "NUMC1",
            "description": "Numeric character string, 1 character",
            "abapType": "NumericCharacterString",
            "length": 1,
            "isSelected": true,
            "selectionPermission": "Equals, Between",
            "outputLength": 1
        },
        {
            "name": "NUMC42",
            "description": "Numeric character string, 42 characters",
            "abapType": "NumericCharacterString",
            "length": 42,
            "isSelected": true,
            "selectionPermission": "Equals, Between",
            "outputLength": 42
        },
        {
            "name": "NUMC255",
            "description": "Numeric character string, 255 characters",
            "abapType": "NumericCharacterString",
            "length": 255,
            "selectionPermission": "Equals, Between",
            "outputLength": 255
        },
        {
            "name": "CHAR1",
            "description": "Character string, max. 1 characters (space-padded)",
            "abapType": "CharacterString",
            "length": 1,
            "isSelected": true,
            "selectionPermission": "Equals, Between",
            "outputLength": 1
        },
        {
            "name": "CHAR42",
            "description": "Character string, max. 42 characters (space-padded)",
            "abapType": "CharacterString",
            "length": 42,
            "isSelected": true,
            "selectionPermission": "Equals, Between",
            "outputLength": 42
        },
        {
            "name": "CHAR1333",
            "description": "Character string, max. 1333 characters (space-padded)",
            "abapType": "CharacterString",
            "length": 1333,
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "SSTRING1",
            "description": "Character string, max. 1 character (space-padded/dynamic)",
            "abapType": "CharacterStringOfVariableLength",
            "length": 1,
            "isSelected": true,
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "SSTRING42",
            "description": "Character string, max. 42 characters (space-padded/dynamic)",
            "abapType": "CharacterStringOfVariableLength",
            "length": 42,
            "isSelected": true,
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "SSTRING1333",
            "description": "Character string, max. 1333 characters(space-padded/dynamic)",
            "abapType": "CharacterStringOfVariableLength",
            "length": 1333,
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "STRING256",
            "description": "Character string, max. 256 characters (dynamic)",
            "abapType": "CharacterStringOfVariableLength",
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "STRING2000",
            "description": "Character string, max. 2.000 characters (dynamic)",
            "abapType": "CharacterStringOfVariableLength",
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "STRING4000",
            "description": "Character string, max. 4.000 characters (dynamic)",
            "abapType": "CharacterStringOfVariableLength",
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "STRING8000",
            "description": "Character string, max. 8.000 characters (dynamic)",
            "abapType": "CharacterStringOfVariableLength",
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "STRING",
            "description": "Character string, unrestricted length (dynamic)",
            "abapType": "CharacterStringOfVariableLength",
            "selectionPermission": "Equals, Between",
            "outputLength": 1333
        },
        {
            "name": "LCHR_LIMIT",
            "description": "Maximum length of LCHR",
            "abapType": "FourByteInteger",
            "isSelected": true,
            "selectionPermission": "Equals, Between",
            "outputLength": 11
        },
        {
            "name": "LCHR",
            "description": "Long character string (256 -32.000 characters)",
            "abapType": "CharacterString",
            "length": 32000,
            "selectionPermission": "Equals, Between",
            "outputLength": 32000
        }
    ],
    "parameterSet": {
    }
}
""";

	public const string ZDemoCharSlimListParam = """
{
    "functionName": "Z_VALBETIA_READ_TABLE",
    "rowLimit": 10,
    "runInBackgroundJob": false,
    "backgroundJobTimeout": 180,
    "whereClause": "NUMC1 in (@filter)",
    "tables": 
    [
        {
            "name": "ZDEMO_CHAR",
            "description": "Test data - characters",
            "isView": false,
            "fields": 
            [
                {
                    "name": "ROWNUMBER",
                    "description": "Surrogate key",
                    "abapType": "FourByteInteger",
                    "isPrimaryKey": true,
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "NUMC1",
                    "description": "Numeric character string, 1 character",
                    "abapType": "NumericCharacterString",
                    "length": 1,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "NUMC42",
                    "description": "Numeric character string, 42 characters",
                    "abapType": "NumericCharacterString",
                    "length": 42,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "CHAR1",
                    "description": "Character string, max. 1 characters (space-padded)",
                    "abapType": "CharacterString",
                    "length": 1,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "CHAR42",
                    "description": "Character string, max. 42 characters (space-padded)",
                    "abapType": "CharacterString",
                    "length": 42,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "SSTRING1",
                    "description": "Character string, max. 1 character (space-padded/dynamic)",
                    "abapType": "CharacterStringOfVariableLength",
                    "length": 1,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "SSTRING42",
                    "description": "Character string, max. 42 characters (space-padded/dynamic)",
                    "abapType": "CharacterStringOfVariableLength",
                    "length": 42,
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "LCHR_LIMIT",
                    "description": "Maximum length of LCHR",
                    "abapType": "FourByteInteger",
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                }
            ]
        }
    ],
    "complexRuntimeParameters": {
        "list": {
            "filter": {
                "scalarType": "String"
            }
        }
    },
    "whereSequence": [
    ]
}
""";

	/// <summary>
	/// Reads table ZDEMO_DATETIME with a row limit of 100 and all nine fields selected, including
	/// UTCLONG of type NativeTimeStamp. The keys come in a different order from the other table
	/// reads: "whereSequence" is first and the table's "description" follows its fields. The keys
	/// "runInBackgroundJob", "backgroundJobTimeout" and runtime parameters are absent. Apart from
	/// ROWNUMBER, no field gives a "length" or "formattedLength". ZDemoDateTimeSupported repeats
	/// this text with a single change.
	/// </summary>
	public const string ZDemoDateTimeFull = """
{
    "functionName": "Z_VALBETIA_READ_TABLE",
    "whereSequence": [],
    "tables": [
        {
            "name": "ZDEMO_DATETIME",
            "isView": false,
            "fields": [
                {
                    "name": "ROWNUMBER",
                    "description": "Surrogate key",
                    "abapType": "FourByteInteger",
                    "isPrimaryKey": true,
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "ACCP",
                    "description": "Posting period in the form YYYYMM",
                    "abapType": "PostingPeriod",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "DATS",
                    "description": "Date in the format YYYYMMDD",
                    "abapType": "Date",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "DATN",
                    "description": "Date in internal format of database",
                    "abapType": "Date",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "TIMS",
                    "description": "Time in the format HHMMSS",
                    "abapType": "Time",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "TIMN",
                    "description": "Time in internal format of database",
                    "abapType": "Time",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "TIMESTAMP",
                    "description": "UTC Time Stamp in Short Form (YYYYMMDDhhmmss)",
                    "abapType": "DecimalTimeStampSeconds",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "TIMESTAMPL",
                    "description": "UTC Time Stamp in Long Form (YYYYMMDDhhmmssmmmuuun)",
                    "abapType": "DecimalTimeStampTicks",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "UTCLONG",
                    "description": "Time stamp (exact to 100 ns)",
                    "abapType": "NativeTimeStamp",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                }
            ],
            "description": "Test data - date and time"
        }
    ],
    "rowLimit": 100
}
""";

	/// <summary>
	/// Matches ZDemoDateTimeFull in every key, value and order except the last field: UTCLONG has
	/// "isSelected": false here and true there. The pair therefore differ only in whether that one
	/// NativeTimeStamp column is selected. Any other edit made to one of them has to be mirrored in
	/// the other to keep that single difference.
	/// </summary>
	public const string ZDemoDateTimeSupported = """
{
    "functionName": "Z_VALBETIA_READ_TABLE",
    "whereSequence": [],
    "tables": [
        {
            "name": "ZDEMO_DATETIME",
            "isView": false,
            "fields": [
                {
                    "name": "ROWNUMBER",
                    "description": "Surrogate key",
                    "abapType": "FourByteInteger",
                    "isPrimaryKey": true,
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "ACCP",
                    "description": "Posting period in the form YYYYMM",
                    "abapType": "PostingPeriod",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "DATS",
                    "description": "Date in the format YYYYMMDD",
                    "abapType": "Date",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "DATN",
                    "description": "Date in internal format of database",
                    "abapType": "Date",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "TIMS",
                    "description": "Time in the format HHMMSS",
                    "abapType": "Time",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "TIMN",
                    "description": "Time in internal format of database",
                    "abapType": "Time",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "TIMESTAMP",
                    "description": "UTC Time Stamp in Short Form (YYYYMMDDhhmmss)",
                    "abapType": "DecimalTimeStampSeconds",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "TIMESTAMPL",
                    "description": "UTC Time Stamp in Long Form (YYYYMMDDhhmmssmmmuuun)",
                    "abapType": "DecimalTimeStampTicks",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "UTCLONG",
                    "description": "Time stamp (exact to 100 ns)",
                    "abapType": "NativeTimeStamp",
                    "isSelected": false,
                    "conversionExit": "",
                    "isClientField": false
                }
            ],
            "description": "Test data - date and time"
        }
    ],
    "rowLimit": 100
}
""";

	/// <summary>
	/// Reads table ZDEMO_INT with a row limit of 20 and no filter, selecting all five fields.
	/// "formattedLength" is set per field: INT2 gives 6, INT4 and ROWNUMBER give 11, and INT1 and
	/// INT8 give none. Only ROWNUMBER is a primary key. ZDemoIntParameterized and
	/// ZDemoIntParameterizedLegacy reuse this field list unchanged, but with a row limit of 10 and
	/// a filter on ROWNUMBER.
	/// </summary>
	public const string ZDemoInt = """
{
    "functionName": "Z_VALBETIA_READ_TABLE",
    "rowLimit": 20,
    "runInBackgroundJob": false,
    "backgroundJobTimeout": 180,
    "tables": 
    [
        {
            "name": "ZDEMO_INT",
            "description": "Test data - integers",
            "isView": false,
            "fields": 
            [
                {
                    "name": "ROWNUMBER",
                    "description": "Surrogate key",
                    "abapType": "FourByteInteger",
                    "isPrimaryKey": true,
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT1",
                    "description": "8 bit unsigned integer",
                    "abapType": "OneByteInteger",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT2",
                    "description": "16 bit signed integer",
                    "abapType": "TwoByteInteger",
                    "isSelected": true,
                    "formattedLength": 6,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT4",
                    "description": "32 bit signed integer",
                    "abapType": "FourByteInteger",
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT8",
                    "description": "64 bit signed integer",
                    "abapType": "EightByteInteger",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                }
            ]
        }
    ],
    "scalarRuntimeParameters": {
    },
    "whereSequence": [
    ]
}
""";

	/// <summary>
	/// Filters ZDEMO_INT on ROWNUMBER through a structured "whereSequence" rather than a text
	/// clause. The sequence is a list of two-element arrays, each a kind followed by its value,
	/// read in order: ColumnName "ZDEMO_INT~ROWNUMBER", then Operator Equal, then Parameter filter.
	/// The column is qualified with the table name and a tilde. The parameter name matches the key
	/// "filter" in "scalarRuntimeParameters", declared with "type" Number. No "whereClause" key is
	/// present.
	/// </summary>
	public const string ZDemoIntParameterized = """
{
    "functionName": "Z_VALBETIA_READ_TABLE",
    "rowLimit": 10,
    "runInBackgroundJob": false,
    "backgroundJobTimeout": 180,
    "tables": 
    [
        {
            "name": "ZDEMO_INT",
            "description": "Test data - integers",
            "isView": false,
            "fields": 
            [
                {
                    "name": "ROWNUMBER",
                    "description": "Surrogate key",
                    "abapType": "FourByteInteger",
                    "isPrimaryKey": true,
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT1",
                    "description": "8 bit unsigned integer",
                    "abapType": "OneByteInteger",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT2",
                    "description": "16 bit signed integer",
                    "abapType": "TwoByteInteger",
                    "isSelected": true,
                    "formattedLength": 6,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT4",
                    "description": "32 bit signed integer",
                    "abapType": "FourByteInteger",
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT8",
                    "description": "64 bit signed integer",
                    "abapType": "EightByteInteger",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                }
            ]
        }
    ],
    "scalarRuntimeParameters": {
        "filter": {
            "type": "Number"
        }
    },
    "whereSequence": [
        [
            "ColumnName",
            "ZDEMO_INT~ROWNUMBER"
        ],
        [
            "Operator",
            "Equal"
        ],
        [
            "Parameter",
            "filter"
        ]
    ]
}
""";

	public const string ZDemoIntParameterizedLegacy = """
{
    "functionName": "Z_VALBETIA_READ_TABLE",
    "rowLimit": 10,
    "runInBackgroundJob": false,
    "backgroundJobTimeout": 180,
    "whereClause": "ROWNUMBER = @filter",
    "tables": 
    [
        {
            "name": "ZDEMO_INT",
            "description": "Test data - integers",
            "isView": false,
            "fields": 
            [
                {
                    "name": "ROWNUMBER",
                    "description": "Surrogate key",
                    "abapType": "FourByteInteger",
                    "isPrimaryKey": true,
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT1",
                    "description": "8 bit unsigned integer",
                    "abapType": "OneByteInteger",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT2",
                    "description": "16 bit signed integer",
                    "abapType": "TwoByteInteger",
                    "isSelected": true,
                    "formattedLength": 6,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT4",
                    "description": "32 bit signed integer",
                    "abapType": "FourByteInteger",
                    "isSelected": true,
                    "formattedLength": 11,
                    "conversionExit": "",
                    "isClientField": false
                },
                {
                    "name": "INT8",
                    "description": "64 bit signed integer",
                    "abapType": "EightByteInteger",
                    "isSelected": true,
                    "conversionExit": "",
                    "isClientField": false
                }
            ]
        }
    ],
    "scalarRuntimeParameters": {
        "filter": {
            "type": "Number"
        }
    },
    "whereSequence": [ ]
}
""";

	/// <summary>
	/// Describes a report run rather than a table read. Report ZDEMO_REPORT_IN_PARAM_W_HEADER has
	/// three selection parameters, all of kind Parameter, and three named variants; "variant" picks
	/// VAR1, one of the listed names. Each output column gives an offset and a length. Column 1
	/// ends at 0+10=10, Column0 at 12+17=29, and Column1 at 30+15=45, so each offset lies past the
	/// previous end, by 2 and then 1, and all fit inside "reportWidth" 2048. The first column name
	/// contains a space, unlike the other two. Both row skips are 0, "rowsPerDataRow" is 1, batch
	/// mode is off, and "scalarRuntimeParameters" is empty.
	/// </summary>
	public const string ZDemoReportInParamWHeader = """
{
    "report": {
        "name": "ZDEMO_REPORT_IN_PARAM_W_HEADER",
        "selectionParameters": 
        [
            {
                "name": "P_BOOL",
                "description": "N/A",
                "kind": "Parameter"
            },
            {
                "name": "P_INT",
                "description": "N/A",
                "kind": "Parameter"
            },
            {
                "name": "P_STR",
                "description": "N/A",
                "kind": "Parameter"
            }
        ],
        "variants": 
        [
            "MY_VAR",
            "V2_INTREQUIRED",
            "VAR1"
        ]
    },
    "variant": "VAR1",
    "functionModule": "Z_XTRACT_IS_REMOTE_REPORT",
    "rowSkipTop": 0,
    "rowSkipBottom": 0,
    "columns": 
    [
        {
            "name": "Column 1",
            "length": 10,
            "offset": 0
        },
        {
            "name": "Column0",
            "length": 17,
            "offset": 12
        },
        {
            "name": "Column1",
            "length": 15,
            "offset": 30
        }
    ],
    "reportWidth": 2048,
    "rowsPerDataRow": 1,
    "useBatchMode": false,
    "batchJobTimeout": 300,
    "batchJobName": "XTRACT",
    "spoolDestination": "LOCL",
    "dynamicColumns": false,
    "scalarRuntimeParameters": {
    }
}
""";
}

#pragma warning restore SA1107
#pragma warning restore SA1508

/*
 * Holds CSV parsing options whose defaults are UTF-8, a comma delimiter, double-quote enclosure,
 * one skipped header row and the empty string read as null. Two init setters normalise their
 * input: the delimiter may be given as a character code, and the encoding is lower-cased and
 * checked against a list. A shared Default instance and the accepted file formats sit alongside.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record CsvFileFormatOptions
{
    public CsvFileFormatOptions()
    {
        _encoding = "utf-8";
        _fieldDelimiter = ",";
        FieldOptionallyEnclosedBy = "\"";
        SkipHeader = 1;
        NullIf = new[] { string.Empty };
        EscapeUnenclosedField = "none"; // Possible values ["backslash", "none"]
    }

    public string FieldDelimiter
    {
        get => _fieldDelimiter;
        init {
            var fieldDelimiter = value;

            // A numeric string from 1 to 127 becomes that ASCII character, so "9" yields a tab and
            // "44" a comma; any other text, including "0", is kept as written.
            if (int.TryParse(fieldDelimiter, out var unicode) && unicode is > 0 and < 128)
            {
                fieldDelimiter = Convert.ToChar(unicode).ToString();
            }

            _fieldDelimiter = fieldDelimiter;
        }
    }

    public string FieldOptionallyEnclosedBy { get; init; }

    public int SkipHeader { get; init; }

    public IList<string> NullIf { get; init; }

    public string Encoding
    {
        get => _encoding;
        init
        {
            var encoding = value.ToLowerInvariant();
            if (encoding != "utf-8" && encoding != "iso-8859-1")
                throw new ArgumentException($"Bad encoding {value}", nameof(Encoding));

            _encoding = encoding;
        }
    }

    public string EscapeUnenclosedField { get; init; }

    public const string DefaultFileFormat = "csv";

    public static readonly string[] SupportedFileFormats = {DefaultFileFormat, "tsv"};

    public static readonly CsvFileFormatOptions Default = new();

    private readonly string _encoding;
    private readonly string _fieldDelimiter;
}

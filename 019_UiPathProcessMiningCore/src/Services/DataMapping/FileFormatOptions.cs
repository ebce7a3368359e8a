/*
 * Groups the delimiter, quote, escape, line-ending and encoding settings of a file format.
 */
namespace UiPath.ProcessMining.Core.Services.DataMapping;

public record FileFormatOptions(string FieldDelimiter, string QuoteChar, string EscapeChar, string LineEnding, FileEncoding Encoding);

/*
 * Process-wide shared state: a mutable string-to-string map and a fixed set of table names flagged
 * as having no date field.
 */
namespace OnpremDataExtractor.Dto;

public static class Globals
{
    public static Dictionary<string, string> SapConnFunctionMap = new();
    public static HashSet<string> SapTablesWithNoDateField = [
        "AFIH",
        "AFKO",
        "AFVC",
        "AFPO",
        "AFRU",
        "AFVV",
        "BSE_CLR",
        "CDPOS",
        "JEST",
        "LTAP",
        "LTBP",
        "RSEG",
    ];
}

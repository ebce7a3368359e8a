/*
 * Builds the configuration objects that drive SAP table extraction into Azure blob storage, from a
 * SAS URI, a stored connection record and table and field selections. Connection strings are
 * parsed into a case-insensitive key map, which CreateSapConnectionConfig reads with empty or zero
 * defaults. GetSapExtraction combines a table, its fields and a time window into one extraction
 * request, and calls GetWhereClause for the row filter. All methods are static and keep no state
 * between calls.
 */
using System.Collections.Generic;
using System.Linq;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;
using OnpremDataExtractor.Dto;

namespace OnpremDataExtractor.SAP;

public static class SapExtractionHelper
{
    public static SapAzureConnectionConfig CreateSapAzureConnectionConfig(System.Uri uri)
    {
        SasUriInfo sasUriInfo = UiPath.ProcessMining.Core.Apps.SasUriInfoExtensions.FromUri(uri);
        // When the URI cannot be read as SAS information, the caller gets null instead of a config
        // with empty parts.
        if (sasUriInfo == null)
        {
            return null;
        }
        return new SapAzureConnectionConfig
        {
            Account = sasUriInfo.Account,
            Token = sasUriInfo.Signature,
            Container = sasUriInfo.Container
        };
    }

    public static SapXuExtractionConfig GetSapExtraction(ExtractionTable table, string sourceName, string destinationName, System.DateTime extractionTimestamp, System.DateTime startTime, System.DateTime endTime, ISet<ExtractionField> fields)
    {
        // The job name always uses the source table name, while the folder and result names below
        // prefer the destination name and fall back to the source name.
        string text = $"{table.SourceName}-{extractionTimestamp.ToString("yyyyMMddHHmmss")}";
        // Month and day are zero-padded, so month 3 and day 7 give month=03/day=07.
        string folderPath = $"{table.DestinationName ?? table.SourceName}/year={extractionTimestamp.Year}/month={extractionTimestamp.Month:D2}/day={extractionTimestamp.Day:D2}";
        string resultName = $"{table.DestinationName ?? table.SourceName}_sap_{extractionTimestamp.ToString("yyyyMMddTHHmmss")}";
        string whereClause = GetWhereClause(table, fields, startTime, endTime);
        SapXuExtractionConfig sapXuExtractionConfig = new SapXuExtractionConfig
        {
            Name = text
        };
        // Both names refer to the same object; the payload is attached only after all its fields
        // are set.
        SapXuExtractionConfig sapXuExtractionConfig2 = sapXuExtractionConfig;
        SapXuExtractionPayload sapXuExtractionPayload = new SapXuExtractionPayload
        {
            Table = table.SourceName,
            Where = whereClause,
            Source = sourceName,
            Destination = destinationName,
            Columns = fields?.Select((ExtractionField f) => f.Name).ToList() ?? new List<string>()
        };
        SapXuExtractionPayload sapXuExtractionPayload2 = sapXuExtractionPayload;
        sapXuExtractionPayload.FolderPath = folderPath;
        sapXuExtractionPayload2.ResultName = resultName;
        sapXuExtractionPayload2.FunctionModule = Globals.SapConnFunctionMap[sourceName];
        sapXuExtractionConfig2.Payload = sapXuExtractionPayload;
        return sapXuExtractionConfig;
    }

    public static SapXuConnectionConfig CreateSapConnectionConfig(Connection connection)
    {
        Dictionary<string, string> dictionary = ParseSapConnectionString(connection.ConnectionString);
        int result;
        return new SapXuConnectionConfig
        {
            ConnectionName = connection.Id.ToString(),
            FunctionModule = dictionary.GetValueOrDefault("FUNCTIONMODULE", ""),
            ConnectionPayload = new SapXuConnectionPayload
            {
                Host = dictionary.GetValueOrDefault("HOST", ""),
                InstanceNo = (int.TryParse(dictionary.GetValueOrDefault("SYSNR", "0"), out result) ? result : 0),
                User = dictionary.GetValueOrDefault("USER", ""),
                Password = dictionary.GetValueOrDefault("PASSWORD", ""),
                Language = dictionary.GetValueOrDefault("LANG", ""),
                Client = dictionary.GetValueOrDefault("CLIENT", "")
            }
        };
    }

    public static Dictionary<string, string> ParseSapConnectionString(string connectionString)
    {
        // Keys compare without case, so host=... and HOST=... land on the same entry, and a later
        // pair overwrites an earlier one.
        Dictionary<string, string> dictionary = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
        if (string.IsNullOrEmpty(connectionString))
        {
            return dictionary;
        }
        string[] array = connectionString.Split(new char[1] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string rawPair in array)
        {
            int num = rawPair.IndexOf('=');
            // Pairs with no '=' or an empty key (num of 0) are skipped.
            if (num > 0)
            {
                string text = rawPair.Substring(0, num).Trim();
                string text2 = rawPair.Substring(num + 1).Trim();
                // The length check stops a lone quote character from reaching Substring(1, -1).
                if (text2.StartsWith("\"") && text2.EndsWith("\"") && text2.Length >= 2)
                {
                    text2 = text2.Substring(1, text2.Length - 2);
                }
                dictionary[text] = text2;
            }
        }
        // A default function module is added only when the string names a host and sets none
        // itself.
        if (!dictionary.ContainsKey("FUNCTIONMODULE") && !string.IsNullOrEmpty(dictionary.GetValueOrDefault("HOST")))
        {
            dictionary["FUNCTIONMODULE"] = "/SAPDS/RFC_STREAM_READ_TABLE";
        }
        return dictionary;
    }

    public static string GetWhereClause(ExtractionTable table, ISet<ExtractionField> fields, System.DateTime startTime, System.DateTime endTime)
    {
        // Returns no clause when no field carries filter text and none asks for the global date
        // filter.
        if (fields == null || fields.Count == 0 || (fields.All((ExtractionField f) => string.IsNullOrWhiteSpace(f.Filter)) && fields.All((ExtractionField f) => !f.GlobalDateFilter)))
        {
            return string.Empty;
        }
        List<string> list = (from f in fields.Select((ExtractionField f) => f.Filter)
            where !string.IsNullOrWhiteSpace(f)
            select f).ToList();
        foreach (ExtractionField field in fields)
        {
            // Tables listed in SapTablesWithNoDateField get no date range, even for fields that
            // ask for one.
            if (field.GlobalDateFilter && !Globals.SapTablesWithNoDateField.Contains(table.SourceName))
            {
                list.Add($"{table.SourceName}~{field.Name} between '{startTime.ToString("yyyyMMdd")}' and '{endTime.ToString("yyyyMMdd")}'");
            }
        }
        // Needed because every date filter may have been skipped above, leaving nothing to join.
        if (!list.Any())
        {
            return string.Empty;
        }
        // Joins all filters, each in parentheses, with AND, then substitutes the @language and
        // @exchange_rate_type placeholders with fixed quoted literals in one pass.
        return (string.Join(" AND ", list.Select(f => "( " + f + " )")) ?? "").Replace("@language", "'E'").Replace("@exchange_rate_type", "'M'");
    }
}

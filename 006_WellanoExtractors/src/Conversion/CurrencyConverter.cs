/*
 * Adjusts currency amounts whose currency does not use two decimal places. Create first builds,
 * for each field, a flag for whether to convert it and the index of its currency-key field. It
 * then reads the TCURX table over the connection to build a factor for each currency. WrapResult
 * puts a CurrencyConversionResult around a result table using those maps. Convert scales a value
 * by the factor stored for its key.
 */
using ERPConnect;
using ERPConnect.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Wellano.Extractors.Common;
using Wellano.Logging;

namespace Wellano.Extractors.Conversion;

public sealed class CurrencyConverter
{
    /// <summary>
    /// Keyed by currency key. The flag is true when the currency has fewer than two decimals
    /// (multiply) and false when it has more (divide). The long is the power of ten to apply.
    /// Currencies with exactly two decimals have no entry.
    /// </summary>
    private readonly Dictionary<string, Tuple<bool, long>> currencyFactorMap;
    private readonly bool[] conversionEnabledMap;
    private readonly int[] referenceFieldIndexMap;

    public CurrencyConverter(
           Dictionary<string, Tuple<bool, long>> currencyFactorMap,
           bool[] conversionEnabledMap,
           int[] referenceFieldIndexMap)
    {
        this.currencyFactorMap = currencyFactorMap;
        this.conversionEnabledMap = conversionEnabledMap;
        this.referenceFieldIndexMap = referenceFieldIndexMap;
    }

    public decimal Convert(decimal value, string key)
    {
        // Unknown keys, including every two-decimal currency, come back unchanged. A null key
        // makes ContainsKey throw.
        if (!currencyFactorMap.ContainsKey(key))
        {
            return value;
        }

        (bool isNegative, long factor) = currencyFactorMap[key];
        // With 0 decimals the entry is (true, 100), so 12.34 becomes 1234. With 3 decimals it is
        // (false, 10), so 123.45 becomes 12.345.
        if (isNegative)
        {
            return value * factor;
        }

        return value / factor;
    }

    private static Dictionary<string, Tuple<bool, long>> CreateFactorMapFromConnection(IR3Connection connection, ILog logger)
    {
        if (logger != null)
        {
            string source = nameof(CurrencyConverter);
            FormattableString message = $"Retrieving SAP currency information";
            logger.WithSource(ref source).Debug(ref message);
        }

        // Only CURRKEY and CURRDEC are fetched; each returned row gives one currency's key and
        // decimal count as strings.
        ReadTable currencyRead = new(connection)
        {
            TableName = "TCURX"
        };

        currencyRead.AddField("CURRKEY");
        currencyRead.AddField("CURRDEC");
        currencyRead.Run();

        Dictionary<string, Tuple<bool, long>> currencyMap = new(currencyRead.Result.Rows.Count);
        foreach (DataRow row in currencyRead.Result.Rows)
        {
            string key = (string)row["CURRKEY"];
            int decimals = AbapString.ParseUnsignedInteger((string)row["CURRDEC"]);
            if (decimals < 0)
            {
                throw new InvalidDataException("Cannot have negative decimals count");
            }

            // Two decimals needs no scaling, so no entry is added.
            if (decimals == 2)
            {
                continue;
            }

            // The factor is 10 raised to the distance from two decimals, e.g. 0 or 4 decimals both
            // give 100; the flag records which direction applies.
            int factorDigits = Math.Abs(2 - decimals);
            long factor = (long)Math.Pow(10, factorDigits);
            currencyMap.Add(key, new Tuple<bool, long>(2 > decimals, factor));
        }

        return currencyMap;
    }

    public static CurrencyConverter Create<T>(
        IR3Connection connection,
        IList<T> fields,
        Predicate<T> shouldConvert,
        Func<T, int?> getCurrencyKeyFieldIndex,
        ILog logger) where T : IReferencedField
    {
        // The maps are indexed like fields, and an unflagged position keeps false and 0.
        bool[] conversionEnabledMap = new bool[fields.Count];
        int[] referenceFieldIndexMap = new int[fields.Count];
        for (int i = 0; i < fields.Count; i++)
        {
            T fieldInfo = fields[i];
            if (shouldConvert(fieldInfo))
            {
                conversionEnabledMap[i] = true;
                // This throws before any table is read if a field that needs conversion has no
                // reference field index.
                referenceFieldIndexMap[i] = getCurrencyKeyFieldIndex(fieldInfo) ?? throw new InvalidOperationException(
                    $"Cannot initialize currency conversion because the " +
                    $"reference field for field '{fieldInfo.Name}' ({fieldInfo.CreateGuiReferenceHint()}) was not found");
            }
        }

        // Only a warning is logged; the currency table is still read and a converter is returned.
        if (conversionEnabledMap.All(f => !f) && logger != null)
        {
            string source = nameof(CurrencyConverter);
            FormattableString message = $"No currency fields found";
            logger.WithSource(ref source).Warn(ref message);
        }

        return new CurrencyConverter(CreateFactorMapFromConnection(connection, logger), conversionEnabledMap, referenceFieldIndexMap);
    }

    public static IResultTable WrapResult(CurrencyConverter instance, IResultTable resultTable)
    {
        if (instance == null)
        {
            throw new InvalidOperationException("Currency conversion is not initialized");
        }

        // The instance's own maps are passed along, so the wrapped table must have its columns in
        // the same order as the fields given to Create.
        return new CurrencyConversionResult(resultTable, instance, instance.conversionEnabledMap, instance.referenceFieldIndexMap);
    }
}

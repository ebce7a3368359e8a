/*
 * Reads recorded XML trace files from one directory, picking each by a running two-digit index,
 * the function name and a suffix. CreateFunction builds the function from the recorded request
 * (cs) file. Execute compares the caller's export values with that same request and then loads the
 * recorded response (cr) into the function. The shared logIndex ties the two steps together, so
 * calls must come in the recorded order, each CreateFunction followed by its Execute.
 */
using Wellano.Common;
using ERPConnect;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Wellano.Extractors.Common.TestDoubles;

/// <summary>
/// SAP R/3 connection that replays captured function call trace files.
/// </summary>
public class TraceReplayR3Connection : IR3Connection
{
    private readonly string sourceDirectory;

    /// <summary>
    /// Moved by CreateFunction and by every file lookup; the next expected file's index is read
    /// from it.
    /// </summary>
    private int logIndex;

    public string Language { get; set; } = "EN";
    public bool IsUnicode { get; set; } = true;
    public bool IsOpen { get; private set; }
    public string PartnerRelease { get; set; } = "750";
    public string ReadTableFunctionName { get; set; } = "RFC_READ_TABLE";
    public SAPEncodingInfo SAPEncodingInfo { get; set; } = SAPEncodingInfo.DefaultLittleEndian;
    public string Codepage { get; set; } = "4102";
    public SNCSettings SNCSettings { get; set; } = new SNCSettings { Enabled = false };
    public string LogDir { get; set; } = string.Empty;
    public ClientProtocol Protocol { get; set; }
    public bool Logging { get; set; }

    /// <summary>
    /// Export names that Execute leaves out of the comparison with the recording.
    /// </summary>
    public HashSet<string> ParametersThatCanDiffer { get; } = new HashSet<string>();

    /// <summary>
    /// While it is not empty, one exception is dequeued for each failed lookup of any suffix; once
    /// it is empty, a missing file throws the generic not-found exception.
    /// </summary>
    public Queue<Exception> ExceptionsToThrowIfCrFileNotFound { get; } = new Queue<Exception>();

    public TraceReplayR3Connection(string sourceDirectory)
    {
        this.sourceDirectory = sourceDirectory;
    }

    public void Open()
    {
        IsOpen = true;
    }

    public void Close()
    {
        IsOpen = false;
    }

    public RFCFunction CreateFunction(string name)
    {
        logIndex += 4; // each function call responds with four logs (cs, ct, cr, co)

        // From 0, the cs file is found at index 04 and the lookup moves logIndex to 5. The step
        // below brings it back to 4, so Execute finds the same cs file at 04, then the cr file at
        // 05, and leaves logIndex at 6.
        var requestFile = GetLogFile(name, "cs");

        // Only the cs file will be loaded as the rfc function and after "calling" it a cr file will be loaded to act as the received response.
        // That's why we need logIndex to be pointing to the appropriate file both before and after CreateFunction is called.
        logIndex -= 1;

        var rfc = new RFCFunction(name);
        rfc.LoadFromXML(requestFile);
        // Wrappers that run RfcFunction.Connection.Execute therefore end up in Execute below.
        rfc.Connection = this;

        return rfc;
    }

    public void Execute(RFCFunction function)
    {
        // The request is loaded again from disk, so the caller's current values can be checked
        // against the recorded ones.
        var requestFile = GetLogFile(function.Name, "cs");
        var request = new RFCFunction(function.Name);
        request.LoadFromXML(requestFile);

        foreach (RFCParameter actualExport in function.Exports)
        {
            if (ParametersThatCanDiffer.Contains(actualExport.Name))
            {
                continue;
            }

            // Values are compared as strings with ordinal comparison, so case and trailing spaces
            // count.
            string actual = actualExport.ParamValue!.ToString()!;
            string expected = request.Exports[actualExport.Name].ParamValue!.ToString()!;

            if (!actual.Equals(expected, StringComparison.Ordinal))
            {
                throw new Exception($"Values for parameter '{actualExport.Name}' don't match, left: `{actual}`, right: `{expected}`");
            }
        }

        var responseFile = GetLogFile(function.Name, "cr");
        // Loading the response into the caller's function replaces its values with the recorded
        // results.
        function.LoadFromXML(responseFile);
    }

    private string GetLogFile(string functionName, string suffix)
    {
        // Zero-padded to two digits, e.g. 4 gives "04"; from 100 on it simply has three digits.
        var index = logIndex.ToString("00");
        // Incremented before the search, so each lookup uses up one index whether or not a file is
        // found.
        logIndex += 1;
        var pattern = $"*_{index}_*_{functionName}_{suffix}.xml";
        var logFiles = Directory.GetFiles(sourceDirectory, pattern);

        if (logFiles.Length == 0 && ExceptionsToThrowIfCrFileNotFound.Any())
        {
            // Rolled back so that a retry after the queued exception looks for the same index
            // again.
            logIndex -= 1;
            throw ExceptionsToThrowIfCrFileNotFound.Dequeue();
        }
        // Exactly one file must match; no match and several matches both throw.
        if (1 != logFiles.Length)
        {
            var foundMultipleOrNone = logFiles.Length == 0 ? "is no file" : "are multiple files";
            throw new Exception($"There {foundMultipleOrNone} matching pattern " +
                                $"'{pattern}' in directory '{sourceDirectory}'");
        }

        return logFiles[0];
    }

    public void Dispose()
    {
    }
}

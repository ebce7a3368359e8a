using Newtonsoft.Json;
using UiPath.ProcessMining.CDataSync.Client.Models;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

/// <summary>
/// Provides a set of static methods as extensions for identifying CData Sync application server error causes.
/// </summary>
public static class CDataErrorExtensions
{
    /// <summary>
    /// Determines whether the CData error reported a failure caused by a job not found on the application server.
    /// </summary>
    /// <param name="errorResponse">The raw JSON response sent by the CData Sync application server.</param>
    public static bool IsJobNotFoundError(this string errorResponse)
    {
        var error = ToError(errorResponse);

        // The null-conditional comparison with true makes an unparsable or empty response count as
        // "not a job-not-found error" instead of throwing.
        return error?.Message.StartsWith("Not found") == true;
    }

    /// <summary>
    /// Determines whether the CData error reported a failure caused by a connection not found on the application server.
    /// </summary>
    /// <param name="errorResponse">The raw JSON response sent by the CData Sync application server.</param>
    /// <param name="connectionName">The name of the processing connection.</param>
    public static bool IsConnectionNotFoundError(
        this string errorResponse,
        string connectionName
    )
    {
        var error = ToError(errorResponse);

        // A generic "Not found" message is also treated as a missing connection, so this check is
        // broader than the exact invalid-connection text.
        return error?.Message.Equals($"The connection [{connectionName}] is invalid.") == true
               || error?.Message.StartsWith("Not found") == true;
    }

    /// <summary>
    /// Determines whether the extraction connection status reported a failure caused by insufficient connection credentials.
    /// </summary>
    /// <param name="status">The extraction connection status.</param>
    public static bool IsConnectionCredentialsError(this ExtractionConnectionStatus status) =>
        !status.Success && (status.ErrorDetails?.StartsWith("Failed to retrieve OAuth token information.") == true);

    /// <summary>
    /// Determines whether the CData error reported a failure caused by an endpoint not found on the application server when previewing data.
    /// </summary>
    /// <param name="errorResponse">The raw JSON response sent by the CData Sync application server.</param>
    public static bool IsEndpointNotFoundError(this string errorResponse)
    {
        var error = ToError(errorResponse);

        // Both the code and the message prefix must match; the second access skips the null check
        // because the first condition already proved the error is not null.
        return error?.Code.Equals("DataServices") == true
               && error.Message.StartsWith("Resource not found for the segment");
    }

    /// <summary>
    /// Returns null for a body that is not valid JSON for the error shape, so every caller treats
    /// such responses as unrecognised rather than failing.
    /// </summary>
    private static CDataInError? ToError(this string errorResponse)
    {
        try
        {
            // Both serialization and reader-level JSON errors are caught and yield null.
            return JsonConvert.DeserializeObject<CDataError>(errorResponse)?.Error;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}

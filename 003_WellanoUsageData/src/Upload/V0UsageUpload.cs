/*
 * Posts a usage payload as JSON to a fixed path under a configured base URL. CreateFrom builds one
 * HttpClient per instance from settings.UploadBaseUrl. TryUploadAsync has BuildRequest attach
 * license, product and version headers, sends the request, logs the response body at trace level
 * and returns whether the status code was a success. Dispose releases the client, so the instance
 * must not be used afterwards.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Json;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.UsageData;
using Wellano.Common.VersionHistory;
namespace Wellano.UsageData.Upload;
public sealed class V0UsageUpload : IUsageUploadStrategy, System.IDisposable
{
    private const string WellanoProductHeaderName = "X-TS-PRODUCT";
    private const string WellanoVersionHeaderName = "X-TS-VERSION";
    private const string apiEndpoint = "/v0/upload";
    private readonly HttpClient httpClient;
    private readonly LogWithSource logger;
    private readonly LicenseProduct product;
    private V0UsageUpload(string baseUrl, LicenseProduct product, ILog logger)
    {
        // new Uri throws if baseUrl is null or not an absolute URI, so CreateFrom fails before any
        // upload is tried.
        this.httpClient = new HttpClient { BaseAddress = new Uri(baseUrl) };
        this.product = product;
        this.logger = logger.WithSource(nameof(V0UsageUpload));
    }
    public static IUsageUploadStrategy CreateFrom(LicenseProduct product, UsageDataSettings settings, ILog logger) => new V0UsageUpload(settings.UploadBaseUrl, product, logger);
    public async Task<bool> TryUploadAsync(ProductLicense license, VersionNumber productVersion, UsageUploadObject payload, CancellationToken cancellationToken)
    {
        // The request is disposed when the method ends; exceptions from sending, reading or
        // cancellation propagate rather than becoming false.
        using var request = BuildRequest(product, license, productVersion, payload);
        var httpResponse = await httpClient.SendAsync(request, cancellationToken);
        var response = await httpResponse.Content.ReadAsStringAsync(cancellationToken);
        logger.Trace("Received response: {0}", response);
        // A non-success status still has its body read and logged before false is returned.
        return httpResponse.IsSuccessStatusCode;
    }
    private static HttpRequestMessage BuildRequest(LicenseProduct product, ProductLicense license, VersionNumber productVersion, UsageUploadObject payload)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, apiEndpoint);
        // The license travels in the Authorization header under the Tsl scheme.
        request.Headers.Authorization = new AuthenticationHeaderValue("Tsl", license.ToBase64String());
        request.Headers.Add(WellanoProductHeaderName, product.ToString());
        request.Headers.Add(WellanoVersionHeaderName, productVersion.ToStringWithLeadingZeros());
        var json = JsonWriter.ToJson(payload);
        request.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return request;
    }
    public void Dispose() => httpClient.Dispose();
}
internal static class LicenseEncodingExtension
{
    /// <summary>
    /// Serializes the license to JSON, takes its UTF-8 bytes and Base64-encodes them.
    /// </summary>
    public static string ToBase64String(this ProductLicense obj) => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonWriter.ToJson(obj)));
}

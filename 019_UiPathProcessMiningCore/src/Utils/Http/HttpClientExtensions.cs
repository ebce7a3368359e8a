/*
 * Sends and reads JSON over HttpClient through Newtonsoft.Json, with one shared settings object so
 * request bodies and parsed replies use the same camelCase names and SemVerConverter.
 * GetFromJsonWithNewtonsoftSerializerAsync issues a GET and passes the response to
 * ReadFromJsonWithNewtonsoftSerializerAsync, which checks the status and parses the body. The
 * POST, PUT and PATCH helpers only serialize and send, and return the raw response to the caller.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Versioning.VersionSet;

namespace UiPath.ProcessMining.Core.Utils.Http;

public static class HttpClientExtensions
{
    /// <summary>
    /// Static and shared by every method here, so changing the resolver or converters changes both
    /// what is sent and how replies are parsed.
    /// </summary>
    private static readonly JsonSerializerSettings JsonSerializerSettings = new()
    {
        ContractResolver = new FieldIdsAreDefaultEmptyContractResolver { NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy() },
        Converters = { new SemVerConverter() },
    };

    public static async Task<T> GetFromJsonWithNewtonsoftSerializerAsync<T>(this HttpClient client, string requestUri, CancellationToken cancellationToken)
    {
        using HttpResponseMessage response = await client.GetAsync(requestUri, cancellationToken);
        return await response.ReadFromJsonWithNewtonsoftSerializerAsync<T>(cancellationToken);
    }

    public static async Task<T> ReadFromJsonWithNewtonsoftSerializerAsync<T>(this HttpResponseMessage responseMessage, CancellationToken cancellationToken)
    {
        // A non-success status throws here, before the body is read.
        responseMessage.EnsureSuccessStatusCode();

        string response = await responseMessage.Content.ReadAsStringAsync(cancellationToken);
        var deserializeObject = JsonConvert.DeserializeObject<T>(response, JsonSerializerSettings);
        // A body of JSON null deserializes to null, and that is turned into an exception, so this
        // method never returns null.
        if (deserializeObject is null)
            throw new InvalidOperationException("Deserialization failed");
        return deserializeObject;
    }

    public static async Task<HttpResponseMessage> PostAsJsonWithNewtonsoftSerializerAsync<T>(this HttpClient client, string requestUri, T value, CancellationToken cancellationToken)
    {
        using StringContent content = new StringContent(JsonConvert.SerializeObject(value, JsonSerializerSettings), Encoding.UTF8, "application/json");
        // The content is disposed when this method returns. The returned response is not
        // status-checked, and the caller must dispose it.
        return await client.PostAsync(requestUri, content, cancellationToken);
    }

    public static async Task<HttpResponseMessage> PutAsJsonWithNewtonsoftSerializerAsync<T>(this HttpClient client, string requestUri, T value, CancellationToken cancellationToken)
    {
        using StringContent content = new StringContent(JsonConvert.SerializeObject(value, JsonSerializerSettings), Encoding.UTF8, "application/json");
        return await client.PutAsync(requestUri, content, cancellationToken);
    }

    public static async Task<HttpResponseMessage> PatchAsJsonWithNewtonsoftSerializerAsync<T>(this HttpClient client, string requestUri, T value, CancellationToken cancellationToken)
    {
        using StringContent content = new StringContent(JsonConvert.SerializeObject(value, JsonSerializerSettings), Encoding.UTF8, "application/json");
        return await client.PatchAsync(requestUri, content, cancellationToken);
    }
}

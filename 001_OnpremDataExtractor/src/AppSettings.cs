/*
 * Loads and saves the extractor's settings file with Newtonsoft.Json, routing every Connection
 * through ConnectionJsonConverter. The converter encrypts connection strings with Windows DPAPI
 * under the local-machine scope when writing and decrypts them when reading, so the file holds
 * Base64 ciphertext. A value that cannot be decrypted is kept as it was written. Only Name, Type,
 * Id and ConnectionString pass through the converter; Status is neither read nor written, so it
 * lives only in memory.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Text;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace OnpremDataExtractor;

// Connection-specific JSON converter to handle encryption/decryption
public class ConnectionJsonConverter : JsonConverter<Connection>
{
    /// <summary>
    /// Name, Type and ConnectionString are required, and a missing one raises
    /// JsonSerializationException; Id is optional and stays null when absent.
    /// </summary>
    public override Connection ReadJson(JsonReader reader, Type objectType, Connection existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var connection = new Connection
        {
            Name = jsonObject["Name"]?.ToString() ?? throw new JsonSerializationException("Name is required"),
            Type = jsonObject["Type"]?.ToObject<ConnectionType>() ?? throw new JsonSerializationException("Type is required"),
            Id = jsonObject["Id"]?.ToObject<ConnectionId?>(),
            ConnectionString = DecryptConnectionString(jsonObject["ConnectionString"]?.ToString() ?? throw new JsonSerializationException("ConnectionString is required"))
        };

        // Handle ConnectionString field (always encrypted in file)
        if (jsonObject["ConnectionString"] != null)
        {
            // The raw value is decrypted again with the same fallback, replacing what the
            // initializer set; a failed Base64 parse or Unprotect leaves the stored text as the
            // connection string.
            var encryptedString = jsonObject["ConnectionString"]!.ToString();
            try
            {
                // Decrypt the connection string when reading
                var encryptedBytes = Convert.FromBase64String(encryptedString);
                // LocalMachine scope ties the ciphertext to this machine: a value copied from
                // another machine fails here and falls back to its raw Base64 text.
                var decryptedBytes = ProtectedData.Unprotect(encryptedBytes, null, DataProtectionScope.LocalMachine);
                var decryptedString = Encoding.UTF8.GetString(decryptedBytes);
                connection.ConnectionString = decryptedString;
            }
            catch
            {
                // If decryption fails, treat it as plain text (fallback)
                connection.ConnectionString = encryptedString;
            }
        }
        else
        {
            throw new JsonSerializationException("ConnectionString is required");
        }

        return connection;
    }

    public override void WriteJson(JsonWriter writer, Connection value, JsonSerializer serializer)
    {
        var jsonObject = new JObject();

        jsonObject.Add("Name", value.Name);
        jsonObject.Add("Type", JToken.FromObject(value.Type));
        
        // Id is omitted rather than written as null, which ReadJson reads back as a null Id.
        if (value.Id.HasValue)
        {
            jsonObject.Add("Id", JToken.FromObject(value.Id));
        }

        // Handle ConnectionString field - always encrypt when writing
        var encryptedConnectionString = EncryptConnectionString(value.ConnectionString);
        jsonObject.Add("ConnectionString", encryptedConnectionString);

        jsonObject.WriteTo(writer);
    }

    /// <summary>
    /// Passes null optional entropy, matching the null that both Unprotect calls use.
    /// </summary>
    private string EncryptConnectionString(string connectionString)
    {
        var bytes = Encoding.UTF8.GetBytes(connectionString);
        var encryptedBytes = ProtectedData.Protect(bytes, null, DataProtectionScope.LocalMachine);
        return Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// Used by the object initializer in ReadJson; any exception, not only a decryption failure,
    /// returns the input unchanged, so plain-text strings load as written.
    /// </summary>
    private string DecryptConnectionString(string connectionString)
    {
        try
        {
            var encryptedBytes = Convert.FromBase64String(connectionString);
            var decryptedBytes = ProtectedData.Unprotect(encryptedBytes, null, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(decryptedBytes);
        }
        catch
        {
            // If decryption fails, return the original string (fallback)
            return connectionString;
        }
    }
}

public class Connection
{
    public required string Name { get; set; }
    public required ConnectionType Type { get; set; }
    public required string ConnectionString { get; set; }
    public ConnectionId? Id { get; set; }
    /// <summary>
    /// Set at run time by connection registration; the converter never persists it.
    /// </summary>
    public ConnectionStatus? Status { get; set; }
}

/// <summary>
/// Client Id and Client Secret of Application with S2S scope
/// </summary>
public class S2S
{
    public required string ClientId { get; set; }
    public required string ClientSecret { get; set; }
}

public class AppSettings
{
    public string? LogFilePath { get; set; }
    public string? UiPathURL { get; set; }
    public string? ExtractionHistoryPath { get; set; }
    public S2S? S2S { get; set; }
    public Connection[]? Connections { get; set;}
    public ExtractorId? ExtractorId { get; set; }
    public static AppSettings FromFile(string path)
    {
        var json = File.ReadAllText(path);
        var settings = new JsonSerializerSettings
        {
            Converters = new List<JsonConverter> { new OnpremDataExtractor.ConnectionJsonConverter() }
        };

        // The converter list is applied to each Connection value in the Connections array.
        var appsettings = JsonConvert.DeserializeObject<AppSettings>(json, settings);
        return appsettings;
    }
    public void ToFile(string path)
    {
        var settings = new JsonSerializerSettings
        {
            Converters = new List<JsonConverter> { new OnpremDataExtractor.ConnectionJsonConverter() },
            Formatting = Formatting.Indented
        };

        // WriteAllText replaces the whole file with only this object's properties, so values that
        // came from environment variables are not merged in.
        File.WriteAllText(path, JsonConvert.SerializeObject(this, settings));
    }
}

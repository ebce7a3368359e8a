/*
 * Holds the extraction web server's top-level settings and reads and writes them as JSON. Each
 * optional setting lives in a nullable field that stays null while the value equals its default.
 * Getters substitute the default, and setters turn the default or invalid input back into null.
 * ReadJsonProperty routes members through those setters, so loaded values are normalized the same
 * way. WriteJsonFields writes the raw fields, so default values go out as null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using Wellano.Json;
using Wellano.Web;

namespace Xtract.Common;

/// <summary>
/// Element container for Extractor web server settings. Specifies top level settings like domain, IP address, log
/// information, default TCP port etc. Also used to create the JSON for web communications.
/// </summary>
public class XtractWebServerSettings : WebGeneralSettings
{
    /// <summary>
    /// Serves both as the getter fallback and as the value the setter turns into null.
    /// </summary>
    private const int DefaultMaxCacheAge = 3;

    /// <summary>
    /// In each of these fields, null means "use the default".
    /// </summary>
    private bool? distributesSetup;
    private string? resultCacheDirectory;
    private int? resultCacheMaxRuns;
    private int? resultCacheMaxAge;

    public bool DistributesSetup
    {
        get => distributesSetup ?? true;
        // Only false is stored; setting true clears the field, so both true and unset read back as
        // true.
        set => distributesSetup = value ? null : false;
    }

    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "set",
        Justification = "Name already depends on client usage and opposite is not better.")]
    public string ResultCacheDirectory
    {
        get => resultCacheDirectory ?? "resultCache";
        set
        {
            // Null, empty or exactly "resultCache" (ordinal and case-sensitive) store null;
            // "ResultCache" is kept as a distinct value.
            if (string.IsNullOrEmpty(value) ||
                "resultCache".Equals(value, StringComparison.Ordinal))
                resultCacheDirectory = null;
            else
                resultCacheDirectory = value;
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "set",
        Justification = "Name already depends on client usage and opposite is not better.")]
    public int ResultCacheMaxRuns
    {
        get => resultCacheMaxRuns ?? 5;
        // Negative values and 5 both store null, so setting -1 reads back as 5; 0 is kept as 0.
        set => resultCacheMaxRuns = value < 0 || value == 5 ? null : value;
    }

    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "set",
        Justification = "Name already depends on client usage and opposite is not better.")]
    public int ResultCacheMaxAge
    {
        get => resultCacheMaxAge ?? DefaultMaxCacheAge;
        // Same rule with 3: setting 3 or -2 stores null and reads back as 3, while 0 stays 0.
        set => resultCacheMaxAge = value < 0 || value == DefaultMaxCacheAge ? null : value;
    }

    /// <summary>Creates a new instance with default values for tests.</summary>
    /// <returns>New instance with default values for tests.</returns>
    [SuppressMessage("Design", "CA1000:Do not declare static members on generic types",
        Justification = "Simpler than a nested class.")]
    public static XtractWebServerSettings Default() => new((ushort)8065,
        (ushort)8165);

    /// <summary>Initializes a new instance of <see cref="XtractWebServerSettings" />.</summary>
    public XtractWebServerSettings()
    {
    }

    /// <summary>Initializes a new instance of <see cref="XtractWebServerSettings" />.</summary>
    /// <param name="defaultHttpPort">The default HTTP port.</param>
    /// <param name="defaultHttpsPort">The default HTTPS port.</param>
    public XtractWebServerSettings(ushort defaultHttpPort, ushort defaultHttpsPort) :
        base(defaultHttpPort, defaultHttpsPort)
    {
    }

    [SuppressMessage("Design", "CA1062:Validate arguments of public methods",
        Justification = "XPrtReader.ReadValue ensures the argument is not null.")]
    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        // Any member not listed here falls through to the base class.
        switch (member)
        {
            case "distributesSetup":
                DistributesSetup = reader.ReadBoolean();
                break;

            case "logMaxAge":
                LogMaxAge = reader.ReadInt32();
                break;

            case "resultCacheDirectory":
                ResultCacheDirectory = reader.ReadString();
                break;

            case "resultCacheMaxRuns":
                ResultCacheMaxRuns = reader.ReadInt32();
                break;

            case "resultCacheMaxAge":
                ResultCacheMaxAge = reader.ReadInt32();
                break;

            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        // Base fields are written first, then this class's fields.
        base.WriteJsonFields(writer);
        // Backing fields are written rather than properties, so a default such as 5 runs is
        // written as null and not as the number.
        writer.Write("distributesSetup", distributesSetup);
        writer.Write("resultCacheDirectory", resultCacheDirectory);
        writer.Write("resultCacheMaxRuns", resultCacheMaxRuns);
        writer.Write("resultCacheMaxAge", resultCacheMaxAge);
        // LogMaxAge is written through its property, unlike the four nullable fields above.
        writer.Write("logMaxAge", LogMaxAge);
    }
}

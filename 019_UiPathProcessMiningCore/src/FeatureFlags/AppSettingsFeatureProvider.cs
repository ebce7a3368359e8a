/*
 * Turns the configured feature options into a flat, case-insensitive table of leaf values keyed by
 * their JSON path, then reads them back as bool, int, string or a deserialized object. Missing
 * keys are logged and fall back to a default (false, 0, an empty string or a new instance) rather
 * than failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UiPath.ProcessMining.Core.Extensions.Logger;
using UiPath.ProcessMining.Core.FeatureFlags.Contract;

namespace UiPath.ProcessMining.Core.FeatureFlags;

public class AppSettingsFeatureProvider : IFeatureFlagProvider
{
    /// <summary>
    /// Keys are JSON paths of leaf tokens, such as "A.B" or "A[0]", and values are their string
    /// form.
    /// </summary>
    private readonly IDictionary<string, string> _configValues;

    public AppSettingsFeatureProvider(IOptions<FeatureFlagsOptions> featureFlagsOptions,
        ILogger<AppSettingsFeatureProvider> logger)
    {
        // Logger must be set before InitDefaults runs, because InitDefaults logs duplicate keys.
        Logger = logger;
        // Case-insensitive keys make "Foo" and "foo" one key, so a later one is reported as a
        // duplicate.
        _configValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        InitDefaults(featureFlagsOptions.Value);
    }

    protected ILogger<AppSettingsFeatureProvider> Logger { get; }

    public virtual T Get<T>(string key)
    {
        if (!_configValues.TryGetValue(key, out var value))
        {
            Logger.FeatureFlagDefaultValueMissing(key);
        }

        // Boolean leaves serialize as "True", hence the case-insensitive match; an unparsable int
        // such as "abc" gives 0.
        dynamic converted = Type.GetTypeCode(typeof(T)) switch
        {
            TypeCode.Boolean => value?.Equals(true.ToString(), StringComparison.OrdinalIgnoreCase) ?? false,
            TypeCode.Int32 => int.TryParse(value, out var result) ? result : 0,
            TypeCode.String => value ?? string.Empty,
            _ => throw new NotImplementedException($"{typeof(T)}")
        };
        return converted;
    }

    public virtual T GetObject<T>(string key) where T : new()
    {
        if (!_configValues.TryGetValue(key, out var value))
        {
            Logger.FeatureFlagDefaultValueMissing(key);
        }

        try
        {
            // A missing key deserializes an empty string, which yields null and so a new T.
            return JsonConvert.DeserializeObject<T>(value ?? string.Empty) ?? new T();
        }
        catch (JsonException)
        {
            Logger.FeatureFlagObjectBadFormat(key, value ?? string.Empty);
            return new T();
        }
    }

    private void InitDefaults(FeatureFlagsOptions options)
    {
        // Only tokens without children are kept: property nodes always hold a child, so the values
        // remain, and empty arrays or objects are kept as "[]" or "{}".
        var configValuesInit = JObject.FromObject(options.Features)
            .Descendants()
            .Where(j => !j.Children().Any())
            .ToArray();

        foreach (var configProperty in configValuesInit)
        {
            var key = configProperty.Path;

            // The first value for a key wins; later ones are only logged.
            if (!_configValues.TryAdd(key, configProperty.ToString()))
            {
                Logger.DuplicateFeatureFlag(key, configProperty);
                continue;
            }
        }
    }
}

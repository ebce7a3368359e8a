/*
 * Assembles an extraction's test setup from a path name, an optional raw cube JSON string and
 * callbacks for its general settings, source definition, destination settings, primary keys,
 * column order and permissions. Build copies them into an immutable TestExtractionInfo.
 * ExtractionStores groups one configurable store per part, and its general store holds Extraction,
 * the type the base builder's general loader fills.
 */
using Wellano.Connections;
using Wellano.Extractors.Common;
using Wellano.Persistence;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Runtime.Conversion;

namespace Tests.Core.Builder;

public class ExtractionBuilder : AuthorizedEntityBuilder<ExtractionBuilder, Extraction>
{
    ValidPath name;
    Action<IExtractionDefinition>? sourceLoader;
    string? cubeJson;
    Action<DestinationSettingsBase>? destinationLoader;
    Action<PrimaryKeyTransform>? pkLoader;
    Action<ColumnsOrderSettings>? columnsOrderLoader;

    public ExtractionBuilder(ValidPath name)
    {
        this.name = name;
    }

    public ExtractionBuilder WithSourceDefinition(Action<IExtractionDefinition> load)
    {
        sourceLoader = load;
        return this;
    }

    /// <summary>
    /// Stores the string as given, with no parsing. It reaches TestExtractionInfo.CubeJson
    /// unchanged and stays null if never set.
    /// </summary>
    public ExtractionBuilder WithCubeJson(string s)
    {
        cubeJson = s;
        return this;
    }

    public ExtractionBuilder WithDestinationSettings(Action<DestinationSettingsBase> load)
    {
        destinationLoader = load;
        return this;
    }

    public ExtractionBuilder WithPrimaryKeys(Action<PrimaryKeyTransform> load)
    {
        pkLoader = load;
        return this;
    }
    public ExtractionBuilder WithColumnsOrder(Action<ColumnsOrderSettings> load)
    {
        columnsOrderLoader = load;
        return this;
    }
    /// <summary>
    /// The general and permission loaders come from the base class fields, and any part never
    /// configured is passed as null.
    /// </summary>
    public TestExtractionInfo Build()
        => new(name, generalLoader, sourceLoader, cubeJson, destinationLoader, pkLoader, columnsOrderLoader, permissionLoader);
}

/// <summary>
/// Snapshot of the builder, where each property returns the value given to the matching constructor
/// parameter. Loaders set on the builder after Build are therefore not seen here.
/// </summary>
public readonly struct TestExtractionInfo(
    ValidPath name,
    Action<Extraction>? loadGeneral,
    Action<IExtractionDefinition>? loadSourceDefinition,
    string? cubeJson,
    Action<DestinationSettingsBase>? loadDestinationSettings,
    Action<PrimaryKeyTransform>? loadPrimaryKeys,
    Action<ColumnsOrderSettings>? loadColumnsOrder,
    Action<Permission>? loadPermissions)
{
    public ValidPath Name { get; } = name;
    public Action<Extraction>? LoadGeneral { get; } = loadGeneral;
    public Action<IExtractionDefinition>? LoadSourceDefinition { get; } = loadSourceDefinition;
    public string? CubeJson { get; } = cubeJson;
    public Action<DestinationSettingsBase>? LoadDestinationSettings { get; } = loadDestinationSettings;
    public Action<PrimaryKeyTransform>? LoadPrimaryKeys { get; } = loadPrimaryKeys;
    public Action<ColumnsOrderSettings>? LoadColumnsOrderSettings { get; } = loadColumnsOrder;
    public Action<Permission>? LoadPermissions { get; } = loadPermissions;
}

/// <summary>
/// The constructor takes permission last, although its property is declared third, so positional
/// arguments must follow the parameter order.
/// </summary>
public readonly struct ExtractionStores(
    ConfigurableTestStore<Extraction> general,
    ConfigurableTestStore<IExtractionDefinition> source,
    ConfigurableTestStore<DestinationSettingsBase> destinationSettings,
    ConfigurableTestStore<PrimaryKeyTransform> primaryKeys,
    ConfigurableTestStore<ColumnsOrderSettings> colOrderSettings,
    ConfigurableTestStore<Permission> permission)
{
    public ConfigurableTestStore<Extraction> General { get; } = general;
    public ConfigurableTestStore<IExtractionDefinition> Source { get; } = source;
    public ConfigurableTestStore<Permission> Permission { get; } = permission;
    public ConfigurableTestStore<DestinationSettingsBase> DestinationSettings { get; } = destinationSettings;
    public ConfigurableTestStore<PrimaryKeyTransform> PrimaryKeys { get; } = primaryKeys;
    public ConfigurableTestStore<ColumnsOrderSettings> ColumnsOrderSettings { get; } = colOrderSettings;
}

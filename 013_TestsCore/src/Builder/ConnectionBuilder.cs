/*
 * Collects connection setup callbacks under a path name and copies them into a TestConnectionInfo,
 * whose loaders a caller applies to the objects held in a ConnectionStores. The general and
 * permission loaders come from the base builder, while the secrets, legacy password and definition
 * loaders are added here. Each loader stays null when its With method is never called.
 */
using Wellano.Connections;
using Wellano.Connections.Source;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;

namespace Tests.Core.Builder;

public class ConnectionBuilder : AuthorizedEntityBuilder<ConnectionBuilder, ConnectionGeneral>
{
    private readonly ValidPath name;
    private Action<ProtectedSecrets>? secretsLoader;
    private Action<LegacySourcePassword>? legacyPasswordLoader;
    private Action<IConnectionDefinition>? definitionLoader;

    public ConnectionBuilder(ValidPath name)  => this.name = name;
    /// <summary>
    /// Turns a raw name into a ValidPath through ValidPath.FromRawName, then uses the main
    /// constructor.
    /// </summary>
    public ConnectionBuilder(string name) : this(ValidPath.FromRawName(name)) { }
    public ConnectionBuilder WithSecrets(Action<ProtectedSecrets> load)
    {
        secretsLoader = load;
        return this;
    }

    public ConnectionBuilder WithLegacyPassword(Action<LegacySourcePassword> load)
    {
        legacyPasswordLoader = load;
        return this;
    }

    /// <summary>
    /// Wraps a typed callback whose cast to T runs only when the loader is invoked, so a stored
    /// definition that is not a T throws InvalidCastException at that point, not here. Both
    /// overloads write the same field, so the last call wins.
    /// </summary>
    public ConnectionBuilder WithConnectionDefinition<T>(Action<T> connectionDefinition) where T : IJsonSerializable
    {
        definitionLoader = o => connectionDefinition((T)o);
        return this;
    }

    public ConnectionBuilder WithConnectionDefinition(Action<IConnectionDefinition> connectionDefinition)
    {
        definitionLoader = connectionDefinition;
        return this;
    }

    public TestConnectionInfo Build()
    {
        // Arguments follow the TestConnectionInfo parameter order, where permissions come first,
        // not the order its properties are declared in.
        return new TestConnectionInfo(name, permissionLoader, secretsLoader, legacyPasswordLoader, generalLoader, definitionLoader);
    }
}

public readonly struct TestConnectionInfo(
    ValidPath name,
    Action<Permission>? loadPermissions,
    Action<ProtectedSecrets>? secretsLoader,
    Action<LegacySourcePassword>? legacyPasswordLoader,
    Action<ConnectionGeneral>? generalLoader,
    Action<IConnectionDefinition>? definitionLoader)
{
    public ValidPath Name { get; } = name;
    public Action<Permission>? PermissionLoader { get; } = loadPermissions;
    public Action<ConnectionGeneral>? GeneralLoader { get; } = generalLoader;
    public Action<IConnectionDefinition>? DefinitionLoader { get; } = definitionLoader;
    public Action<ProtectedSecrets>? SecretsLoader { get; } = secretsLoader;
    public Action<LegacySourcePassword>? LegacyPasswordLoader { get; } = legacyPasswordLoader;
}


/// <summary>
/// Groups the stores that hold a connection's parts, one store for each kind of loader in
/// TestConnectionInfo.
/// </summary>
public readonly struct ConnectionStores(
    ConfigurableTestStore<ConnectionGeneral> general,
    ConfigurableTestStore<IConnectionDefinition> connectionDefinition,
    ConfigurableTestStore<ProtectedSecrets> secrets,
    Stores.ConfigurableLegacyPasswordStore legacyPassword,
    ConfigurableTestStore<Permission> permissions)
{
    public ConfigurableTestStore<ConnectionGeneral> General { get; } = general;
    public ConfigurableTestStore<IConnectionDefinition> ConnectionDefinition { get; } = connectionDefinition;
    public ConfigurableTestStore<Permission> Permissions { get; } = permissions;
    public ConfigurableTestStore<ProtectedSecrets> Secrets { get; } = secrets;
    public Stores.ConfigurableLegacyPasswordStore LegacyPassword { get; } = legacyPassword;
}

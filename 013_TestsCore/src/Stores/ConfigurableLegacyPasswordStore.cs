using Wellano.Connections.Source;
using Wellano.Persistence.Core;

namespace Tests.Core.Stores;

/// <summary>
/// Legacy source passwords, configured per connection name like the other test stores.
/// </summary>
public class ConfigurableLegacyPasswordStore(IEnumerable<(ValidPath, Action<LegacySourcePassword>)> items)
    : ConfigurableTestStore<LegacySourcePassword>(items.Select(static i => (i.Item1, (Action<LegacySourcePassword>?)i.Item2)));

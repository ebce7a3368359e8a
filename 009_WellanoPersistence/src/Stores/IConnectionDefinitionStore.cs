using Wellano.Extractors.Common;
using Wellano.Persistence.Core;

namespace Wellano.Persistence.Stores;

/// <summary>
/// The named store of connection definitions.
/// </summary>
public interface IConnectionDefinitionStore : INamedStore<ValidPath, IConnectionDefinition>
{
}

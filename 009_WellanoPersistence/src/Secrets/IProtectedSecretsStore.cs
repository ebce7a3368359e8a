using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence.Secrets;

/// <summary>
/// The named store of encrypted connection secrets.
/// </summary>
public interface IProtectedSecretsStore : INamedStore<ValidPath, ProtectedSecrets>
{
}

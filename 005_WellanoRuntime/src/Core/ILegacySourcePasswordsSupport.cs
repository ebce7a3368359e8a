/*
 * Exposes the named store that holds legacy source passwords by path.
 */
using Wellano.Connections.Source;
using Wellano.Persistence.Core;
using Wellano.Persistence.Stores;

namespace Wellano.Runtime.Core;

public interface ILegacySourcePasswordsSupport
{
    INamedStore<ValidPath, LegacySourcePassword> LegacySourcePasswordStore { get; }
}

/*
 * Exposes the RSA crypto store to the runtime environment.
 */
using Wellano.Persistence.Secrets;

namespace Wellano.Runtime.Core;

public interface ICryptoProvider
{
    IRsaCryptoStore Crypto();
}

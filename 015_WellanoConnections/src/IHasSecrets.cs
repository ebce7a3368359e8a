/*
 * Lets an object accept and hand out its unprotected secrets.
 */
using Wellano.Persistence.Secrets;

namespace Wellano.Connections
{
    public interface IHasSecrets
    {
        void SetSecrets(UnprotectedSecrets secrets);
        UnprotectedSecrets GetSecrets();
    }
}

/*
 * Immutable pair of an endpoint's authentication mode and the minimum privilege it requires, set
 * once by the constructor and read-only afterwards.
 */
using System.Security.Claims;
using Wellano.Persistence.AccessControl;

namespace Wellano.Web.Server
{
    public readonly struct EndpointMetadata
    {
        public AuthMode AuthMode { get; }
        public Privilege MinPrivilege { get; }

        public EndpointMetadata(
            AuthMode mode,
            Privilege minPrivilege)
        {
            AuthMode = mode;
            MinPrivilege = minPrivilege;
        }
    }
}

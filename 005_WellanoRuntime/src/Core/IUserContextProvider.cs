/*
 * Exposes the access control for the current user context.
 */
using Wellano.Persistence.AccessControl;

namespace Wellano.Runtime.Core;

public interface IUserContextProvider
{
    IAccessControl UserContext();
}

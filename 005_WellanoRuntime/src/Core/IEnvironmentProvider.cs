/*
 * Adds to user context an internal, covariant accessor for the wrapped environment.
 */
using Wellano.Persistence.AccessControl;

namespace Wellano.Runtime.Core;

public interface IEnvironmentProvider<out T> : IUserContextProvider where T : IEnvironment
{
    internal T Inner();
}

/*
 * Supplies a fixed principal id, given at construction, through IPrincipalIdProvider.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Middleware;

public class PrincipalIdProvider : IPrincipalIdProvider
{
    public PrincipalIdProvider(PrincipalId id) => Id = id;

    public PrincipalId Id { get; }
}

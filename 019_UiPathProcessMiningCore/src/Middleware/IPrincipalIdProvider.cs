/*
 * Exposes one PrincipalId through a read-only Id property.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Middleware;

public interface IPrincipalIdProvider
{
    PrincipalId Id { get; }
}

/*
 * Exposes an Id of type TId; the out modifier makes TId covariant.
 */
namespace UiPath.ProcessMining.Core.Model.Entities;

public interface IEntityWithId<out TId>
{
    TId Id { get; }
}

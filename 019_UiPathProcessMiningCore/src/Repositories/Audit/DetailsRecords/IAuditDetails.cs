/*
 * Describes one audit entry: the entity's Guid and EntityType, plus the Category and Action that
 * were performed.
 */
using UiPath.ProcessMining.Core.Constants;

namespace UiPath.ProcessMining.Core.Repositories.Audit.DetailsRecords;

public interface IAuditDetails
{
    Guid Entity {get;}
    Category Category { get; }
    Action Action { get; }
    EntityType EntityType { get; }

    string ToString();
}

/*
 * Command record whose only data is the IntegrationServiceConnectionId used to create a source
 * connection.
 */
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.IntegratedExtractors;

public record CreateSourceConnectionCommand(IntegrationServiceConnectionId IntegrationServiceConnectionId);

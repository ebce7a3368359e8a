/*
 * Reads the credentials stored for an integration service connection, asynchronously and
 * cancellable by the caller.
 */
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.IntegratedExtractors;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

public interface IElementsServiceClient
{
    Task<ConnectionCredentials> ReadConnectionCredentialsAsync(IntegrationServiceConnectionId connectionId, CancellationToken cancellationToken);
}

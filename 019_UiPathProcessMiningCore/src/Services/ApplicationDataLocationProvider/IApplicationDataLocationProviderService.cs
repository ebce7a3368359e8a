/*
 * Resolves a blob location from a partition name and a file prefix.
 */
using Newtonsoft.Json.Linq;

namespace UiPath.ProcessMining.Core.Services.ApplicationDataLocationProvider;

public interface IApplicationDataLocationProviderService
{
    BlobLocationForAirflowDto Get(string partitionName, string filePrefix);
}

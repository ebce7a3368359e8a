using Wellano.Persistence.Extensions;
using Wellano.Persistence.Infos;

namespace Wellano.UsageData;

/// <summary>
/// Defines extension methods for <see cref="ICollectionEnvironment"/>.
/// </summary>
public static class CollectionEnvironmentExtensions
{
	/// <summary>
	/// Collects the usage data from the <paramref name="self"/> runtime environment.
	/// </summary>
	/// <typeparam name="T">The type of the environment instance.</typeparam>
	/// <param name="self">The environment instance.</param>
	/// <param name="createdAt">The time at which this data package has been created.</param>
	/// <param name="metadata">Metadata about the passed file system.</param>
	/// <param name="settings">Settings for the data collection.</param>
	/// <param name="cancellationToken">A token to cancel the current operation.</param>
	/// <returns>The collected usage data.</returns>
	public static async Task<UsageStorageObject> CollectDataAsync<T>(this T self, DateTime createdAt, UsageSystemMetadata metadata, UsageDataSettings settings, CancellationToken cancellationToken)
		where T : ICollectionEnvironment
	{
		var log = self.Log();
		log.Inform($"Loading product version.");
		var version = await self.CollectCurrentVersionAsync(cancellationToken);

		log.Inform($"Collecting statistics about the current environment.");
		var stats = await self.CollectEnvironmentStatisticsAsync(settings, cancellationToken);

		log.Inform($"Collecting all extraction runs.");
		// The run sequence is fully drained here because it only replaces metadata.UnfinishedRuns
		// after its last item, so the metadata is updated before the result is built.
		var runs = await self.CollectRunStatisticsAsync(metadata, createdAt, cancellationToken).ToListAsync();

		// The same createdAt is passed to the run collection as its current time, so the package
		// timestamp and the 72-hour cutoff share one clock.
		var result = new UsageStorageObject(createdAt, version, stats, runs);
		return result;
	}
}

/*
 * Adapts an environment that supplies licenses, run statistics, extraction definitions and
 * connections to the usage-data collection interface. Run statistics come from one statistics
 * store in two passes. The first re-reads the runs left pending by the previous collection. The
 * second scans each extraction's runs since the last update. Both passes fill a fresh pending
 * list, which replaces metadata.UnfinishedRuns only once the enumeration reaches its end; if the
 * caller stops early, the old list stays. Environment statistics list every connection and each
 * extraction that loads without error.
 */
using Wellano.Extractors.Common;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.Extensions;
using Wellano.Persistence.Helper;
using Wellano.Persistence.Infos;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.Stores;
using Wellano.Runtime;
using Wellano.Runtime.Core;
using Wellano.Runtime.Extensions;

namespace Wellano.UsageData;

/// <summary>
/// A collection environment for collecting usage data.
/// </summary>
/// <param name="logger">Logging target.</param>
public sealed class CollectionEnvironment<T>(ILog logger, Common.VersionHistory.VersionNumber v, T env) : ICollectionEnvironment
	where T : ILicenseProvider, IStatisticsProvider, IExtractionProvider, IConnectionProvider
{
	private readonly LogWithSource log = logger.WithSource(nameof(CollectionEnvironment<T>));

	/// <inheritdoc />
	public LogWithSource Log() => log;

	/// <inheritdoc />
	public Task<ProductLicense> CollectProductLicenseAsync(CancellationToken cancellationToken) => env.LoadLicenseAsync(cancellationToken);

	/// <inheritdoc />
	public async IAsyncEnumerable<RunUsageStatistics> CollectRunStatisticsAsync(UsageSystemMetadata metadata, DateTime utcNow, [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken)
	{
		// When no previous update is recorded, utcNow stands in, both here and for the run filter
		// below.
		this.log.Inform($"Collecting run statistics since {metadata.LastUpdate ?? utcNow}");

		var store = env.Statistics();

		// Rebuilt on every collection; runs not added here are forgotten, so overdue and
		// reported runs drop out of the pending list.
		var newUnfinished = new List<ValidLogPath>();
		foreach (ValidLogPath item in metadata.UnfinishedRuns)
		{
			RunUsageStatistics? result = null;
			try
			{
				var (identifier, run) = await store.GetAsync(item, cancellationToken);
				// Age is measured from the run's timestamp: a run started 10 hours before utcNow
				// that is still unfinished stays pending, while one started 80 hours before is
				// dropped.
				if (!run.IsFinished && (utcNow - identifier.GetUtcDateTime()) < TimeSpan.FromHours(72))
				{
					// Not finished and not overdue.
					newUnfinished.Add(identifier);
					continue;
				}
				else if (!run.IsFinished)
				{
					// Overdue => Something went wrong
					this.log.Inform($"Something seems to be broken with run {item.ToStringPath()}. Removing it from unfinished runs list.");
					continue;
				}

				// The first pass takes the extraction name from the stored run itself, since there
				// is no extraction loop variable here.
				var stats = new RunUsageStatistics(
					item.GetUtcDateTime(),
					run.State,
					run.Duration,
					run.RowsCount,
					run.ExtractionName,
					run.DestinationName,
					run.SourceName,
					run.SapStatistics,
					run.LicenseNumber);

				result = stats;
			}
			catch (Exception ex) when (ex is not OperationCanceledException)
			{
				// A run that cannot be read is kept pending until it is overdue, so it is retried on
				// the next collection.
				this.log.Inform($"Invalid run statistic: {ex.Message}. Skipping {item.ToStringPath()}");
				// Example: a failed read stamped 100 hours ago is not re-added and disappears from
				// tracking.
				if ((utcNow - item.GetUtcDateTime()) < TimeSpan.FromHours(72))
					newUnfinished.Add(item);
				continue;
			}

			if (result is not null)
				yield return result;
		}

		// Runs are included when their timestamp is at or after this moment, compared in UTC.
		var lastCollect = metadata.LastUpdate ?? utcNow;
		foreach (ValidPath extraction in env.Extractions().Names())
		{
			IEnumerable<ValidLogPath> result = store.ListNames(extraction);

			var list = result.Where(x => x.GetUtcDateTime() >= lastCollect.ToUniversalTime()).ToList();
			foreach (ValidLogPath item in list)
			{
				RunUsageStatistics? result1 = null;
				try
				{
					// Runs from the previous pending list were already handled in the first pass,
					// so skipping them here keeps a run from being yielded twice.
					if (metadata.UnfinishedRuns.Contains(item))
						continue;

					var (_, run) = await store.GetAsync(item, cancellationToken);
					if (!run.IsFinished)
					{
						newUnfinished.Add(item);
						continue;
					}

					// The extraction path from the loop is recorded here, not run.ExtractionName.
					var stats = new RunUsageStatistics(
						item.GetUtcDateTime(),
						run.State,
						run.Duration,
						run.RowsCount,
						extraction,
						run.DestinationName,
						run.SourceName,
						run.SapStatistics,
						run.LicenseNumber);

					result1 = stats;
				}
				catch (Exception ex) when (ex is not OperationCanceledException)
				{
					this.log.Inform($"Invalid run statistic: {ex.Message}. Skipping {item.ToStringPath()}");
					// Unlike in the first pass, a failed read is kept pending without an age
					// check; on the next collection the first pass applies the 72-hour limit to
					// it.
					newUnfinished.Add(item);
					continue;
				}

				if (result1 is not null)
					yield return result1;
			}
		}
		// Setting this only after both passes means the pending list reflects a complete scan.
		metadata.UnfinishedRuns = newUnfinished;
	}

	/// <inheritdoc />
	public Task<Common.VersionHistory.VersionNumber> CollectCurrentVersionAsync(CancellationToken cancellationToken)
	{
		// The version given at construction is returned as is.
		return Task.FromResult(v);
	}

	/// <inheritdoc />
	public async Task<GeneralUsageStatistics> CollectEnvironmentStatisticsAsync(UsageDataSettings settings, CancellationToken cancellationToken)
	{
		var connections = new List<ConnectionUsageStatistics>();
		await foreach (Resource<ValidPath, Wellano.Connections.ConnectionGeneral> general in env.Connections().GeneralsAsync<Wellano.Connections.IConnectionStores, Wellano.Connections.ConnectionGeneral>(null, cancellationToken))
		{
			// The statistics constructor stores the connection name as an FNV-1a hash string, not
			// as plain text.
			var stats = new ConnectionUsageStatistics(
				general.Content.ConnectionType,
				general.Identifier.ItemName);

			connections.Add(stats);
		}

		IExtractionStores stores = env.Extractions();
		var extractionStats = new List<ExtractionUsageStatistics>();
		await foreach ((ValidPath name, Wellano.Persistence.Extraction general) in stores.GeneralsAsync<IExtractionStores, Wellano.Persistence.Extraction>(null, cancellationToken))
		{
			try
			{
				var definition = general.Type.ToExtractionDefinition();
				// Collect all sap object names if user wants it.
				await env.LoadExtractionDefinitionAsync(name, definition, cancellationToken);
				// The definition is loaded even when SAP names are not transferred; with the
				// setting off, the list is empty.
				var sapNames = settings.TransferSapObjects
					? definition.CollectSapObjectNames().ToList()
					: [];
				var stats = new ExtractionUsageStatistics(
					name,
					general.Source,
					general.Destination,
					general.Type,
					sapNames);

				// If converting or loading an extraction throws, the catch below swallows the
				// error and that extraction is left out.
				extractionStats.Add(stats);
			}
			catch { }
		}

		return new GeneralUsageStatistics(connections, extractionStats);
	}
}

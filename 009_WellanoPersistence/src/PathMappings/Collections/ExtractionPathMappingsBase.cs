using System.IO;

using Wellano.Common;
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Stores;
using Wellano.SyntacticSugar;

namespace Wellano.Persistence.PathMappings.Collections
{
	public abstract class ExtractionPathMappingsBase : IExtractionPathMappings
	{
		public DirectoryPathMapping                         Config          { get; }
		public IDirectoryPathMapping                        Logs            { get; }
		public FileInDirectoryPathMapping<ValidPath>        General         { get; }
		public FileInDirectoryPathMapping<ValidPath>        Permission      { get; }
		public FileInDirectoryPathMapping<ValidPath>        Source          { get; }
		public FileInDirectoryPathMapping<ValidPath>        ColumnsOrder    { get; }

		protected ExtractionPathMappingsBase(in string configDirectory, in string logsDirectory)
		{
			var path = Path.Combine(configDirectory, "extractions");
			Config = new DirectoryPathMapping(path);

			path = Path.Combine(logsDirectory, "extractions");
			Logs = new DirectoryPathMapping(path);

			{
				var dir      = Config;
				var fileName = "general.json";
				General = new(dir, fileName);
			}
			{
				var dir      = Config;
				var fileName = "permission.json";
				Permission = new(dir, fileName);
			}
			{
				var dir      = Config;
				var fileName = "source.json";
				Source = new(dir, fileName);
			}
			{
				var dir      = Config;
				var fileName = "columns-order.json";
				ColumnsOrder = new(dir, fileName);
			}
		}

		/// <summary>
		/// The files go first and the directory last, because DirectoryPathMapping.Delete leaves a
		/// directory alone while it still has entries. encrypted-columns.json has no mapping, so it
		/// is removed by its full path, and any error from that is ignored.
		/// </summary>
		public virtual void Delete(ValidPath path, in ILog logger)
		{
			Source.Delete(path);
			Permission.Delete(path);
			General.Delete(path);
			ColumnsOrder.Delete(path);
			var colCryptoPath = Path.Combine(Config.ToPath(path), "encrypted-columns.json");
			ExceptionHandling.InvokeIgnoreExceptions(() => IoHelper.DeleteFileRetry(colCryptoPath));
			Config.Delete(path);

			// Run files (".json") and log files (".log") sit in the same directory,
			// Logs.ToPath(extractionName), and only their suffix tells them apart. Both kinds are
			// deleted one name at a time before that directory is removed.
			var pathMappingRuns = GetRunsPathMapping(path);

			foreach (var runName in pathMappingRuns.GetAllNames(logger))
			{
				pathMappingRuns.Delete(runName);
			}

			var pathMappingLogs = GetLogsPathMapping(path);

			foreach (var logName in pathMappingLogs.GetAllNames(logger))
			{
				pathMappingLogs.Delete(logName);
			}

			Logs.Delete(path);
		}

		public IPathMapping< ValidLogPath > GetLogsPathMapping(ValidPath extractionName)
		{
			var baseDir    = Logs.ToPath(extractionName);
			var fileSuffix = ".log";
			return new TimestampFilePathMapping(baseDir, fileSuffix);
		}

		public IPathMapping< ValidLogPath > GetRunsPathMapping(ValidPath extractionName)
		{
			var baseDir    = Logs.ToPath(extractionName);
			var fileSuffix = ".json";
			return new TimestampFilePathMapping(baseDir, fileSuffix);
		}

		public IStatisticsStore NewStatisticsStore(ILog log)
		{
			return new StatisticsStore(log, this);
		}

		public IExtractionGeneralStore NewExtractionStore(ILog log)
		{
			PathMapping<ValidPath> path = General;
			return new ExtractionGeneralStore(in log, in path);
		}

		/// <summary>
		/// Only Permission, Source and ColumnsOrder are copied, and General is not. A file missing
		/// from the existing extraction is skipped rather than reported.
		/// </summary>
		public virtual void Clone(ValidPath existingPath, ValidPath newPath)
		{
			Permission  .Clone(existingPath, newPath, mustExist: false);
			Source      .Clone(existingPath, newPath, mustExist: false);
			ColumnsOrder.Clone(existingPath, newPath, mustExist: false);
		}
	}
}

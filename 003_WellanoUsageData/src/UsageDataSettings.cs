/*
 * Holds the usage-data switches, the upload base address and the timing periods, and loads them
 * from a JSON file through a SingleJsonStore. GetOrCreateAsync starts from the built-in defaults
 * and returns them when the file or its contents cannot be read for the caught exception types.
 * LoadAsync wraps it for callers that want a logged error and null instead of other exceptions.
 * After a successful load, upload is switched off when collection is off, and Validate reports
 * that same combination for settings that have not passed through that step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.Stores;

namespace Wellano.UsageData
{
    public class UsageDataSettings : JsonSerializableObject
    {
        #region Public Properties

        /// <summary>
        /// The initial values act as defaults for any member absent from the file, since reading
        /// only sets the members it finds.
        /// </summary>
        public bool CollectUsageData { get; set; } = true;
        public bool UploadUsageData { get; set; } = true;
        public bool TransferSapObjects { get; set; } = true;
        public string UploadBaseUrl { get; set; } = "https://upload.example/";
        /// <summary>
        /// Periods are written with TimeSpan.ToString and read with TimeSpan.Parse, e.g. one day is
        /// stored as "1.00:00:00" and 72 hours as "3.00:00:00".
        /// </summary>
        public TimeSpan CollectionPeriod { get; set; } = TimeSpan.FromDays(1);
        public TimeSpan CleanupPeriod { get; set; } = TimeSpan.FromDays(60);
        /// <summary>
        /// The age from which stored usage data is deleted: CleanupPeriod.
        /// </summary>
        public TimeSpan CleanupTimeSpan => CleanupPeriod;
        public TimeSpan CheckPeriod { get; set; } = TimeSpan.FromHours(1);
        public TimeSpan CleanupUnfinishedRuns { get; set; } = TimeSpan.FromHours(72);
        #endregion

        #region Public constructors/destructors

        public UsageDataSettings()
        {

        }

        #endregion

        #region Public methods

        public static async Task<UsageDataSettings> GetOrCreateAsync(ILog logger, string usageSettingsPath, CancellationToken cancellationToken)
        {
            // The store's result is not used; the object returned is the instance handed to the
            // store, and after a caught exception AdaptIfNecessary has not run on it.
            var store = new SingleJsonStore<UsageDataSettings>(logger, usageSettingsPath);
            var settings = new UsageDataSettings();
            try
            {
                await store.GetOrCreateAsync(settings, cancellationToken).ConfigureAwait(false);
                settings.AdaptIfNecessary();
            }
            catch (Exception e) when (e is DirectoryNotFoundException or FileNotFoundException or JsonException or FormatException or OverflowException)
            {
                // getting settings failed, so we return the default settings
            }
            return settings;
        }

        /// <summary>
        /// GetOrCreateAsync for the worker: null when the settings cannot be had, so the worker
        /// skips the round.
        /// </summary>
        public static async Task<UsageDataSettings?> LoadAsync(LogWithSource logger, string usageSettingsPath, CancellationToken cancellationToken)
        {
            try
            {
                // Cancellation is rethrown; every other exception, including those
                // GetOrCreateAsync does not catch, is logged and turned into null.
                return await GetOrCreateAsync(logger.WithoutSource, usageSettingsPath, cancellationToken);
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                logger.Err(e);
                return null;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Example: collect false with upload true becomes collect false with upload false; every
        /// other combination is left unchanged.
        /// </summary>
        private void AdaptIfNecessary()
        {
            if (CollectUsageData is false && UploadUsageData is true)
            {
                UploadUsageData = false;
            }
        }

        /// <summary>
        /// Yields one result for the collect-off, upload-on combination and nothing otherwise, so
        /// an empty sequence means the settings passed.
        /// </summary>
        public IEnumerable<UsageSettingsValidationResult> Validate()
        {
            if (CollectUsageData is false && UploadUsageData is true)
            {
                yield return new UsageSettingsValidationResult("INVALID_SETTINGS_COMBINATION", "Upload can't be enabled when collection is disabled.");
            }
        }

        #endregion

        #region Overridden Methods

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            // Each member is accepted with an upper- or lower-case first letter; writing uses the
            // upper-case form.
            switch (member)
            {
                case "CollectUsageData":
                case "collectUsageData":
                    CollectUsageData = reader.ReadBoolean();
                    break;
                case "UploadUsageData":
                case "uploadUsageData":
                    UploadUsageData = reader.ReadBoolean();
                    break;
                case "TransferSapObjects":
                case "transferSapObjects":
                    TransferSapObjects = reader.ReadBoolean();
                    break;

                case "UploadBaseUrl":
                case "uploadBaseUrl":
                    UploadBaseUrl = reader.ReadString();
                    break;

                case "CollectionPeriod":
                case "collectionPeriod":
                    // TimeSpan.Parse throws FormatException or OverflowException on bad text,
                    // which GetOrCreateAsync catches.
                    CollectionPeriod = TimeSpan.Parse(reader.ReadString());
                    break;

                case "CleanupPeriod":
                case "cleanupPeriod":
                    CleanupPeriod = TimeSpan.Parse(reader.ReadString());
                    break;

                case "CheckPeriod":
                case "checkPeriod":
                    CheckPeriod = TimeSpan.Parse(reader.ReadString());
                    break;

                case "UnfinishedRunsCleanup":
                case "unfinishedRunsCleanup":
                    CleanupUnfinishedRuns = TimeSpan.Parse(reader.ReadString());
                    break;

                default:
                   base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write(nameof(CollectUsageData), CollectUsageData);
            writer.Write(nameof(UploadUsageData), UploadUsageData);
            writer.Write(nameof(TransferSapObjects), TransferSapObjects);
            writer.Write(nameof(UploadBaseUrl), UploadBaseUrl);
            writer.Write(nameof(CollectionPeriod), CollectionPeriod.ToString());
            writer.Write(nameof(CleanupPeriod), CleanupPeriod.ToString());
            writer.Write(nameof(CheckPeriod), CheckPeriod.ToString());
            // Written under UnfinishedRunsCleanup, not the property name, to match the case read
            // in ReadJsonProperty.
            writer.Write("UnfinishedRunsCleanup", CleanupUnfinishedRuns.ToString());
        }

        #endregion
    }
}

namespace UiPath.ProcessMining.Core.Constants
{
    public static class DataExportConstants
    {
        public const string BlobStorageContainerName = "exported-tables";
        public const string SnowflakeExternalStageName = "uipath";
        public const string ExportFileNamePrefix = "data_export";
        /// <summary>
        /// Row limit for chart export, we should not export more than this amount of rows, because
        /// there is no point in visualizing more data in the charts.
        /// </summary>
        public const int ChartExportRowLimit = 1000000;

        /// <summary>
        /// Both format strings render the same timestamp shape, for example 2024-01-31 13:05:09, so
        /// exports from either database line up.
        /// </summary>
        public struct SnowflakeFormatStrings
        {
            /// <summary>
            /// Snowflake tokens: HH24 is the 24-hour clock and MI is minutes.
            /// </summary>
            public const string DateTime = "YYYY-MM-DD HH24:MI:SS";
        }

        public struct SqlServerFormatStrings
        {
            /// <summary>
            /// .NET-style tokens: HH is 24-hour and mm is minutes, not months.
            /// </summary>
            public const string DateTime = "yyyy-MM-dd HH:mm:ss";
        }
    }
}

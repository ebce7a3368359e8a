/*
 * Holds the string keys under which feature settings are named, as compile-time constants, so
 * every use site gets the same literal text. The key text ends in a suffix naming the kind of
 * value: .Enabled, .Array, .Number or .Json. Changing a value's text changes the key itself.
 */
namespace UiPath.ProcessMining.Core.Common.Constants
{
    public static class FeatureFlags
    {
        /// <summary>
        /// Each .Enabled key names an on/off switch. The constant's identifier is free to change,
        /// but its string value is what identifies the setting.
        /// </summary>
        public const string UnauthenticatedTransformEndpoint = "UnauthenticatedTransformEndpoint.Enabled";
        public const string ReadAuditLog = "ReadAuditLog.Enabled";
        public const string EnablePrerelease = "Prerelease.Enabled";
        public const string DisableSnowflakeCaching = "DisableSnowflakeCaching.Enabled";
        public const string CalculatedFieldsCaching = "CalculatedFieldsCaching.Enabled";
        public const string QmTypeValidation = "QM.TypeValidation.Enabled";
        public const string DetailedExceptionTelemetry = "DetailedExceptionTelemetry.Enabled";
        public const string EditJson = "EditJson.Enabled";
        public const string WhitelistedPreviewAppTemplates = "WhitelistedPreviewAppTemplates.Array";
        /// <summary>
        /// The constant name spells DataModel, but the key text uses Datamodel with a lowercase m.
        /// The string is what counts, so keep it as written.
        /// </summary>
        public const string AllowedDataModelComplexity = "AllowedDatamodelComplexity.Number";
        public const string AllowedNumberOfAppFields = "AllowedNumberOfAppFields.Number";
        public const string MaxNumberOfEventLogRows = "MaxNumberOfEventLogRows.Number";
        public const string ExportDataToExternalBlob = "ExportDataToExternalBlob.Json";
        public const string AnomalyDetection = "AnomalyDetection.Enabled";
        public const string HierarchicalActivitySupport = "HierarchicalActivitySupport.Enabled";
        public const string EditEltJson = "EditEltJson.Enabled";
        public const string UploadToDatedFolderStructure = "UploadToDatedFolderStructure.Enabled";
        public const string Temporal = "Temporal.Enabled";
        public const string Inefficiencies = "Inefficiencies.Enabled";
    }
}

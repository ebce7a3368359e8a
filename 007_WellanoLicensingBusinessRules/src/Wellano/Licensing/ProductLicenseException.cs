using System;
using System.Linq;
using Wellano.SyntacticSugar;
#if !NETFRAMEWORK
#endif

namespace Wellano.Licensing {
    [Serializable]
    public sealed class ProductLicenseException : Exception {
        private const string ContactSupport = "contact support";
        private const string ContactSupportToRenewYourLicense = "contact support to renew your license";
        private const string ContactSupportToExpandYourLicense = "contact support if you wish to expand your license";

        internal static ProductLicenseException ServerNameNotGranted(ProductLicense license, params string[] actualServerNames) {
            var commaSeparatedServerNames = string.Join("', '", actualServerNames);
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} allows you to run the product on server '{license.Server}'.\n" +
                $"This server has these server names: '{commaSeparatedServerNames}'.\n" +
                "Please run this product on the licensed server or contact support if your server name has changed.");
        }

        internal static ProductLicenseException ComponentNotGranted(ProductLicense license, LicenseComponent actualComponent) {
            return new ProductLicenseException(
                $"{YourLicenseDoesntAllowUseOf(license)} the {actualComponent} component. " +
                $"{"Please " + ContactSupportToExpandYourLicense}.");
        }

        internal static ProductLicenseException DestinationNotGranted(ProductLicense license, LicenseDestination actualDestination) {
            return new ProductLicenseException(
                $"{YourLicenseDoesntAllowUseOf(license)} the {actualDestination} destination. " +
                $"{"Please " + ContactSupportToExpandYourLicense}.");
        }

        [Obsolete("We no longer enforce a sources limit as of October 2022")]
        internal static ProductLicenseException SourcesExceeded(ProductLicense license) {
            return new ProductLicenseException(
                $"{YouHaveExceededTheLimitOf(license.Sources)} sources {AllowedInYourLicense(license)}. " +
                "Please reduce the number of sources you have defined or " + ContactSupportToExpandYourLicense + ".");
        }

        internal static ProductLicenseException ExtractionsExceeded(ProductLicense license) {
            return new ProductLicenseException(
                $"{YouHaveExceededTheLimitOf(license.Extractions)} extractions {AllowedInYourLicense(license)}. " +
                "Please reduce the number of extractions you have defined or " + ContactSupportToExpandYourLicense + ".");
        }

        internal static ProductLicenseException SerialNumberInactive(ProductLicense license) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} is no longer active. Please " + ContactSupport + " to get a new license file.");
        }

        internal static ProductLicenseException MaintenanceExpired(ProductLicense license) {
            return new ProductLicenseException(
                 $"Your maintenance for {LicenseWithSerial(license)} has expired. Please " + ContactSupportToRenewYourLicense + ".");
        }

        internal static ProductLicenseException NoSerialNumber() {
            return new ProductLicenseException(
                "This license doesn't have a serial number. Please " + ContactSupport + " to get a new license file. We are sorry for the inconvenience.");
        }

        internal static ProductLicenseException Expired(ProductLicense license) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} has expired at {license.ExpirationDate:yyyy-MM-dd HH:mm:ss} UTC. " +
                "Please " + ContactSupportToRenewYourLicense + ".");
        }

        internal static ProductLicenseException ProductAndKindNotSpecified(ProductLicense license) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} doesn't specify a product and kind. " +
                 "Please " + ContactSupport + " to get a new license file.");
        }

        internal static ProductLicenseException ProductNotSpecified(ProductLicense license) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} doesn't specify a product. " +
                 "Please " + ContactSupport + " to get a new license file.");
        }

        internal static ProductLicenseException KindNotSpecified(ProductLicense license) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} doesn't specify a kind. " +
                 "Please " + ContactSupport + " to get a new license file.");
        }

        internal static ProductLicenseException UnexpectedProduct(ProductLicense license) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} for product {license.Product} can't be used with the installed product. " +
                 "Please " + ContactSupport + ".");
        }

        internal static ProductLicenseException UnexpectedKind(ProductLicense license, params LicenseKind[] expectedKinds) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} is for kind {license.Kind}, but one of these kinds is required: " +
                $"{string.Join(", ", expectedKinds)}. Please {ContactSupport}.");
        }

        internal static ProductLicenseException NoSignature(ProductLicense license) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} doesn't contain a digital signature. " +
                 "Please " + ContactSupport + " to get a new license file.");
        }

        internal static ProductLicenseException SignatureCouldNotBeVerified(ProductLicense license) {
            return new ProductLicenseException(
                $"The digital signature of your {LicenseWithSerial(license)} couldn't be verified.\r\n" +
                "This can happen when your license file is corrupt, or has been tempered with.\r\n" +
                "Alternatively, you may be using a license file that is not compatible with the installed version of your product.\r\n" +
                "If you have recently received a new license file from Wellano Software, please update to a newer version.\r\n" +
                "If you have recently updated to a new version you may need a new license file.\r\n" +
                $"Please {ContactSupport}. We are sorry for any inconvenience.");
        }

        internal static Exception ErrorTryingToGetComputerName(string apiCallUsed, int errorCode) {
            return new Exception(
                "There was an error trying to read the computer name from the operating system: " +
                $"{apiCallUsed} returned error code {errorCode}. Please {ContactSupport} if the problem occurs again.");
        }

        public static ProductLicenseException EnvironmentNotGranted(ProductLicense license, LicenseKind requiredKind, string environment) {
            return new ProductLicenseException(
                $"Your {license.Kind} {LicenseWithSerial(license)} doesn't grant you to run this product in {environment}. " +
                $"Please {ContactSupport} if you wish to acquire a {requiredKind} license.");
        }

        public static ProductLicenseException AzureIrClusterIdNotGranted(ProductLicense license, string detectedClusterId) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} allows to run the product on Azure IR cluster with ID '{license.ClusterID}'.\n" +
                $"This Azure IR cluster has ID '{detectedClusterId}'.\n" +
                "Please execute this product on the licensed Azure IR cluster or contact support if your cluster ID has changed.");
        }

        public static ProductLicenseException AzureClusterLicenseNotUsedInCluster(ProductLicense license) {
            return new ProductLicenseException(
                $"Your {LicenseWithSerial(license)} is only valid for execution on Azure IR cluster with ID '{license.ClusterID}'. " +
                "Please execute this product on the licensed Azure IR cluster or contact support if you would like to switch to a regular server license.");
        }

        private ProductLicenseException(string message)
            : base(message) {
        }

        private static string YouHaveExceededTheLimitOf(uint limit) {
            return $"You have exceeded the limit of {limit}";
        }

        private static string LicenseWithSerial(ProductLicense license) {
            return license.SerialNumber.IsNullOrWhiteSpace() ? "license" : $"license {license.SerialNumber}";
        }

        private static string AllowedInYourLicense(ProductLicense license) {
            return $"allowed in your {LicenseWithSerial(license)}";
        }

        private static string YourLicenseDoesntAllowUseOf(ProductLicense license) {
            return $"Your {LicenseWithSerial(license)} doesn't allow use of";
        }
    }
}

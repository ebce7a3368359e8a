namespace Wellano.Licensing {
    public interface ILicenseValidator {
        /// <summary>
        /// Throws <see cref="ProductLicenseException"/> when the license does not allow this server
        /// to run an extraction with the given component and destination.
        /// </summary>
        void ValidateServer(ProductLicense license, uint extractionCount, LicenseDestination destination, LicenseComponent component);
    }
}

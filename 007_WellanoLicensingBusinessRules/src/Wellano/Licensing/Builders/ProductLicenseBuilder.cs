using System;

namespace Wellano.Licensing.Builders {
    /// <summary>
    /// Builds an unsigned <see cref="ProductLicense"/>, for example for tests. No signing key exists
    /// here, so a signed license can't be built, and an unsigned one fails CheckSignature.
    /// </summary>
    public sealed class ProductLicenseBuilder {
        private readonly ProductLicense license = new ProductLicense();

        public ProductLicenseBuilder WithProduct(LicenseProduct product) {
            license.Product = product;
            return this;
        }

        public ProductLicenseBuilder WithKind(LicenseKind kind) {
            license.Kind = kind;
            return this;
        }

        public ProductLicenseBuilder WithExpirationDate(DateTime expirationDate) {
            license.ExpirationDate = expirationDate;
            return this;
        }

        public ProductLicense Build(bool sign) {
            if (sign) throw new InvalidOperationException("No signing key is available, so the license can't be signed.");
            return license;
        }
    }
}

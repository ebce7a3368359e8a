/*
 * Exposes the license store and the license validator.
 */
using Wellano.Licensing;
using Wellano.Persistence.Stores;

namespace Wellano.Runtime.Core;

public interface ILicenseProvider
{
    IStore<ProductLicense> Licenses();
    ILicenseValidator LicenseValidator();
}

/*
 * Accepts every license: ValidateServer returns without checking anything.
 */
using Wellano.Licensing;

namespace Tests.Core.Builder;

public class TestLicenseValidator : ILicenseValidator
{
    public void ValidateServer(ProductLicense license, uint extractionCount, LicenseDestination destination, LicenseComponent component)
    {
    }
}

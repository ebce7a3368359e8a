using Wellano.Json;
using Wellano.Licensing;

namespace Wellano.Rpc.Exchanges;

/// <summary>
/// The licence check behind get-license-status: the file at the licence path must hold a licence
/// that has not expired and whose signature holds.
/// </summary>
public sealed partial class GetLicenseStatusServer
{
    private static (bool, string) ValidateLicense(string productName, string licensePath)
    {
        try
        {
            var license = JsonReader.FromJson<ProductLicense>(File.ReadAllText(licensePath));
            license.CheckExpirationDate();
            license.CheckSignature();
            return (true, $"{productName}: {license.Kind} licence for {license.Licensee}");
        }
        catch (Exception e)
        {
            return (false, e.Message);
        }
    }
}

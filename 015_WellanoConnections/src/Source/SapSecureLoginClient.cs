/*
 * Writes the certificate thumbprint and token type into the current user's registry settings,
 * creating the key if it is absent and overwriting existing values.
 */
using Microsoft.Win32;

namespace Wellano.Connections.Source;

/// <summary>
///     Allows to query the Secure Login Client
/// </summary>
public readonly struct SapSecureLoginClient
{
    private const string SubKeyName = @"Software\SAP\SecureLogin";

    public static void SetCertificate(string thumbprint)
    {
        using var settings = Registry.CurrentUser.OpenSubKey(SubKeyName, true) ?? Registry.CurrentUser.CreateSubKey(SubKeyName, true);
        settings.SetValue("CertFingerprint", thumbprint);
        settings.SetValue("TokenType", "tokcapi");
    }
}

// Stands in for System.Security.Cryptography.ProtectedData (Windows DPAPI) on non-Windows builds.
// Protect encrypts with AES-GCM under a 256-bit key kept in a file of this machine: for
// LocalMachine in the common application data folder (readable by every account here), for
// CurrentUser in the user's local application data folder. The key is made on first use.
namespace System.Security.Cryptography;

public enum DataProtectionScope
{
    CurrentUser,
    LocalMachine
}

public static class ProtectedData
{
    private const int NonceSize = 12;
    private const int TagSize = 16;

    /// <summary>
    /// Returns nonce, tag and cipher text in one array; the entropy, if any, is bound to it.
    /// </summary>
    public static byte[] Protect(byte[] userData, byte[]? optionalEntropy, DataProtectionScope scope)
    {
        var result = new byte[NonceSize + TagSize + userData.Length];
        var nonce = result.AsSpan(0, NonceSize);
        RandomNumberGenerator.Fill(nonce);
        using var aes = new AesGcm(GetKey(scope), TagSize);
        aes.Encrypt(nonce, userData, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize), optionalEntropy);
        return result;
    }

    /// <summary>
    /// Throws CryptographicException when the data was not protected with this machine's key,
    /// this scope and this entropy.
    /// </summary>
    public static byte[] Unprotect(byte[] encryptedData, byte[]? optionalEntropy, DataProtectionScope scope)
    {
        if (encryptedData.Length < NonceSize + TagSize)
        {
            throw new CryptographicException("The data is not protected data.");
        }
        var result = new byte[encryptedData.Length - NonceSize - TagSize];
        using var aes = new AesGcm(GetKey(scope), TagSize);
        aes.Decrypt(encryptedData.AsSpan(0, NonceSize), encryptedData.AsSpan(NonceSize + TagSize), encryptedData.AsSpan(NonceSize, TagSize), result, optionalEntropy);
        return result;
    }

    private static byte[] GetKey(DataProtectionScope scope)
    {
        var folder = Environment.GetFolderPath(scope == DataProtectionScope.LocalMachine
            ? Environment.SpecialFolder.CommonApplicationData
            : Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        var path = IO.Path.Combine(folder, "ProtectedData", scope + ".key");
        if (!IO.File.Exists(path))
        {
            IO.Directory.CreateDirectory(IO.Path.GetDirectoryName(path)!);
            IO.File.WriteAllBytes(path, RandomNumberGenerator.GetBytes(32));
        }
        return IO.File.ReadAllBytes(path);
    }
}

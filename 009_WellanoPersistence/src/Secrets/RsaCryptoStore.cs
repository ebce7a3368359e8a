using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Wellano.Persistence.Secrets;

/// <summary>
/// Keeps one RSA key pair in a PEM file at the given path: the first open creates the pair and
/// saves it, later opens read it back.
/// </summary>
public sealed class RsaCryptoStore : IRsaCryptoStore
{
    private const int KeySize = 2048;

    private readonly string path;

    public RsaCryptoStore(string path)
    {
        this.path = path;
    }

    public async Task<IRsaCrypto> OpenAsync()
    {
        var rsa = RSA.Create(KeySize);
        if (File.Exists(path))
        {
            rsa.ImportFromPem(await File.ReadAllTextAsync(path));
        }
        else
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
            await File.WriteAllTextAsync(path, rsa.ExportRSAPrivateKeyPem());
        }
        return new RsaCrypto(rsa);
    }

    private sealed class RsaCrypto(RSA rsa) : IRsaCrypto
    {
        public byte[] Encrypt(ReadOnlySpan<byte> data) => rsa.Encrypt(data, RSAEncryptionPadding.OaepSHA256);

        public int Decrypt(ReadOnlySpan<byte> data, Span<byte> destination) => rsa.Decrypt(data, destination, RSAEncryptionPadding.OaepSHA256);

        public void Dispose() => rsa.Dispose();
    }
}

using System.Threading.Tasks;

namespace Wellano.Persistence.Secrets
{
    /// <summary>
    /// Abstraction of the management of actual sets of RSA keys.
    /// </summary>
    /// <remarks>
    /// Must be able to create and remember RSA keys for encryption and decryption.
    /// In the beginning, the keys are created if they do not exist on the file system.
    /// </remarks>
    public interface IRsaCryptoStore
    {
        /// <summary>
        /// Reads a key pair from the file system and otherwise
        /// creates a new key pair and saves it.
        /// </summary>
        Task<IRsaCrypto> OpenAsync();
    }

    /// <summary>
    /// Abstraction of an actual set of RSA keys.
    /// </summary>
    public interface IRsaCrypto : IRsaCryptoPublic
    {
        /// <summary>
        /// Decrypt the given bytes and returns the number of decrypted bytes.
        /// </summary>
        int Decrypt(System.ReadOnlySpan<byte> data, System.Span<byte> destination);
    }

    /// <summary>
    /// Abstraction of an actual set of RSA keys for public use.
    /// </summary>
    public interface IRsaCryptoPublic : System.IDisposable
    {
        /// <summary>
        /// Encrypt the given bytes with the public RSA key and returns the encrypted bytes.
        /// </summary>
        /// <param name="data"> Bytes that should be encrypted. </param>
        /// <returns> Encrypted bytes. </returns>
        byte[] Encrypt(System.ReadOnlySpan<byte> data);
    }
}

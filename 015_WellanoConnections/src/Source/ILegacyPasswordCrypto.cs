/*
 * Turns an encrypted legacy password byte array into a string.
 */
namespace Wellano.Connections.Source
{
    public interface ILegacyPasswordCrypto
    {
        string Decrypt(byte[] data);
    }
}

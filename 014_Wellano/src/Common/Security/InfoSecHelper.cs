using System.Security.Cryptography;

namespace Wellano.Common.Security
{
    /// <summary>
    /// Comparisons of secrets whose duration does not depend on where the values differ.
    /// </summary>
    public static class InfoSecHelper
    {
        public static bool EqualsConstTime(byte[] a, byte[] b) => CryptographicOperations.FixedTimeEquals(a, b);
    }
}

/*
 * Decrypts legacy password bytes with Windows DPAPI and decodes the result as text.
 */
using System.Security.Cryptography;

using Wellano.Common;

namespace Wellano.Connections.Source
{
    /// <summary>
    /// Secret encryption implementation before RSA introduction.
    /// </summary>
    public sealed class LegacyPasswordCrypto : ILegacyPasswordCrypto
    {
        /// <inheritdoc/>
        public string Decrypt(byte[] data)
        {
            // CurrentUser scope lets Unprotect succeed only under the Windows account that
            // protected the data. The entropy passed must match the entropy used at protection
            // time.
            return Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetString(ProtectedData.Unprotect(data, [ 0, 0, 0, 0, 0, 0 ],
                                                        DataProtectionScope.CurrentUser));
        }
    }
}

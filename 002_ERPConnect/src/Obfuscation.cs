using System;

namespace ERPConnect
{
    /// <summary>
    /// Reads passwords that older versions stored hidden rather than encrypted. Their format is not
    /// carried here, so such a password must be entered again.
    /// </summary>
    public static class Obfuscation
    {
        /// <exception cref="NotSupportedException">Always.</exception>
        public static string Deobfuscate(string obfuscated)
        {
            throw new NotSupportedException(
                "Passwords stored in the obfuscated legacy format cannot be read. Please enter the password of this connection again.");
        }
    }
}

/*
 * Reads a source password stored in an older JSON format and moves it into the newer
 * protected-secrets store. The migration method first looks in the new store, then falls back to
 * the legacy store, where ReadJson decrypts the password according to the stored mode; it then
 * writes the password to the new store and deletes the legacy entry. Instances are read-only, and
 * writing JSON is refused.
 */
using System;
using System.Buffers;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;

namespace Wellano.Connections.Source;

public sealed class LegacySourcePassword : IJsonSerializable
{
    private readonly ILegacyPasswordCrypto legacyPasswordCrypto;

    public LegacySourcePassword(IRsaCrypto rsaCrypto, ILegacyPasswordCrypto legacyPasswordCrypto)
    {
        this.legacyPasswordCrypto = legacyPasswordCrypto;
        RsaCrypto = rsaCrypto;
        // Entries without a "mode" field are decrypted as RSA.
        EncryptionMode = Mode.EncryptRsa;
    }

    private IRsaCrypto RsaCrypto { get; }

    private Mode EncryptionMode { get; set; }

    public string? Password { get; set; }

    public static async Task<UnprotectedSecrets> LoadAndSaveWithNewCryptoIfRequiredAsync(IRsaCrypto rsaCrypto, ILegacyPasswordCrypto legacyCrypto,
                                                                                          LegacyConnectionPasswordStore sourcePasswordStore,
                                                                                          INamedStore<ValidPath, ProtectedSecrets> secretsStore, ValidPath name,
                                                                                          CancellationToken cancellationToken)
    {
        var secrets = new ProtectedSecrets(rsaCrypto);
        // Secrets already in the new store take precedence, and the legacy store is not consulted.
        if (await secretsStore.TryGetAsync(name, secrets, cancellationToken))
        {
            return secrets.UnprotectedSecrets;
        }
                    
        LegacySourcePassword pw = new(rsaCrypto, legacyCrypto);
        if (!await sourcePasswordStore.TryGetAsync(name, pw, cancellationToken))
        {
            // No password found
            return new UnprotectedSecrets();
        }

        // A legacy entry with no password migrates as an empty string.
        secrets.UnprotectedSecrets.Password = pw.Password ?? string.Empty;
        // Written before the legacy entry is deleted, so a failed write leaves the old password
        // readable on the next call; FileMode.Create replaces any existing entry.
        await secretsStore.PutAsync(name, FileMode.Create, secrets, cancellationToken);

        await sourcePasswordStore.DeleteAsync(name, cancellationToken);
        
        return secrets.UnprotectedSecrets;
    }

    /// <summary>
    /// Selects how the stored password text was encrypted; read from the "mode" JSON field.
    /// </summary>
    private enum Mode
    {
        /// <summary>
        ///     Use legacy Obfuscation
        /// </summary>
        Obfuscate,

        /// <summary>
        ///     Encrypt using custom crypto
        /// </summary>
        Encrypt,

        /// <summary>
        ///     Encrypt using RSA containing version of custom crypto
        /// </summary>
        EncryptRsa
    }

    private string DecryptPassword(string encrypted, Mode mode)
    {
        switch (mode)
        {
            case Mode.Obfuscate:
                return ERPConnect.Obfuscation.Deobfuscate(encrypted);

#pragma warning disable CS0618
            case Mode.Encrypt:
                return legacyPasswordCrypto.Decrypt(Convert.FromBase64String(encrypted));
#pragma warning restore CS0618

            case Mode.EncryptRsa:
                // The output buffer is sized to the ciphertext length, and only the first n bytes
                // that Decrypt reports are decoded as UTF-8.
                byte[] b = Convert.FromBase64String(encrypted);
                Span<byte> buffer = new byte[b.Length];
                int n = RsaCrypto.Decrypt(b, buffer);
                return Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetString(buffer[..n]);

            default:
                throw new NotSupportedException("Encryption mode not supported.");
        }
    }

    public bool ReadJson(JsonReader reader)
    {
        ArgumentNullException.ThrowIfNull(reader);

        if (!reader.ReadObjectStart())
        {
            // Returns false when the JSON value is not an object.
            return false;
        }

        string? pw = null;

        while (reader.ReadName() is { } name)
        {
            switch (name)
            {
                case "mode":
                    EncryptionMode = reader.ReadEnum<Mode>();
                    break;

                case "password":
                    pw = reader.ReadString();
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }

        // Decryption waits until the whole object is read, so "mode" may appear before or after
        // "password"; a missing or empty password leaves Password unchanged.
        if (!string.IsNullOrEmpty(pw))
        {
            Password = DecryptPassword(pw, EncryptionMode);
        }

        return true;
    }

    public void WriteJson(JsonWriter writer)
    {
        throw new InvalidOperationException("Legacy connection password should not be serialized");
    }
}

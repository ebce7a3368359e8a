/*
 * Wraps an UnprotectedSecrets so that, on writing, the password is RSA-encrypted and
 * Base64-encoded. On reading, it is decoded and decrypted back into that same instance. One crypto
 * object serves both directions, so a file read with another key fails in Decrypt.
 */
using System;
using Wellano.Json;

namespace Wellano.Persistence.Secrets;

/// <summary>
/// The stored form of <see cref="UnprotectedSecrets"/>: each secret is encrypted with the RSA key
/// and written as Base64.
/// </summary>
public sealed class ProtectedSecrets : IJsonSerializable
{
    private readonly IRsaCrypto crypto;

    public ProtectedSecrets(IRsaCrypto crypto) : this(crypto, new UnprotectedSecrets())
    {
    }

    public ProtectedSecrets(IRsaCrypto crypto, UnprotectedSecrets secrets)
    {
        this.crypto = crypto;
        UnprotectedSecrets = secrets;
    }

    public UnprotectedSecrets UnprotectedSecrets { get; }

    public bool ReadJson(JsonReader reader)
    {
        // If the input does not start an object, this returns false and leaves the secrets
        // untouched.
        if (!reader.ReadObjectStart())
        {
            return false;
        }

        // A null name ends the loop; members other than password are skipped.
        while (reader.ReadName() is { } name)
        {
            switch (name)
            {
                case "password":
                    UnprotectedSecrets.Password = Decrypt(reader.ReadString());
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        return true;
    }

    public void WriteJson(JsonWriter writer)
    {
        writer.WriteObjectStart();
        writer.Write("password", Encrypt(UnprotectedSecrets.Password));
        writer.WriteObjectEnd();
    }

    private string? Encrypt(string? plain)
    {
        // A null password is written as null, and Decrypt passes null or empty through unchanged,
        // so both survive a round trip.
        if (plain is null)
        {
            return null;
        }

        return Convert.ToBase64String(crypto.Encrypt(Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetBytes(plain)));
    }

    private string? Decrypt(string? encrypted)
    {
        if (string.IsNullOrEmpty(encrypted))
        {
            return encrypted;
        }

        byte[] data = Convert.FromBase64String(encrypted);
        // The ciphertext length bounds the plaintext, since RSA output is never shorter than its
        // input; only the first n decrypted bytes are decoded.
        Span<byte> buffer = new byte[data.Length];
        int n = crypto.Decrypt(data, buffer);
        return Wellano.Common.Encoding.Utf8NoPreamble.Instance.GetString(buffer[..n]);
    }
}

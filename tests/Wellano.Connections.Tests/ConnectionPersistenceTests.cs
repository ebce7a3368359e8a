/*
 * Round-trips one connection through file-based persistence in a temporary directory. CreateAsync
 * writes general settings, a definition and secrets into separate stores laid out by
 * ConnectionPathMappings. The test reads each part back, checks that the secrets file holds no
 * plain password, then deletes the connection. The Rsa double supplies in-memory RSA for
 * protecting secrets, and the finally block removes the directory even when an assertion fails.
 */
using System.Security.Cryptography;
using Wellano.Connections;
using Wellano.Connections.Source;
using Wellano.Extractors.Common;
using Wellano.Logging;
using Wellano.Persistence;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;

namespace Wellano.Connections.Tests;

public class ConnectionPersistenceTests
{
    /// <summary>An RSA key in memory for the test.</summary>
    sealed class Rsa : IRsaCryptoStore, IRsaCrypto
    {
        /// <summary>
        /// A new 2048-bit key per instance, so anything encrypted here can be decrypted only by
        /// this same object.
        /// </summary>
        readonly RSA rsa = RSA.Create(2048);
        /// <summary>
        /// Returns the object itself, so the store and the crypto share one key.
        /// </summary>
        public Task<IRsaCrypto> OpenAsync() => Task.FromResult<IRsaCrypto>(this);
        /// <summary>
        /// OAEP with SHA-256 is used on both sides; Encrypt copies the span into an array for the
        /// byte[] overload, while Decrypt writes into the caller's span and returns the number of
        /// bytes written.
        /// </summary>
        public byte[] Encrypt(ReadOnlySpan<byte> data) => rsa.Encrypt(data.ToArray(), RSAEncryptionPadding.OaepSHA256);
        public int Decrypt(ReadOnlySpan<byte> data, Span<byte> destination) => rsa.Decrypt(data, destination, RSAEncryptionPadding.OaepSHA256);
        public void Dispose() { }
    }

    [Fact]
    public async Task ADefinitionAndItsSecretsRoundTrip()
    {
        var dir = Directory.CreateTempSubdirectory("wc-").FullName;
        try
        {
            var log = new NullLogger();
            var m = new ConnectionPathMappings(dir);
            // The second argument is null!, so create, read and delete must not touch it.
            var connections = new ConnectionPersistence(m.Config, null!,
                new ConnectionGeneralStore(log, m.General), new PermissionStore(log, m.Permission),
                new ProtectedSecretsStore(log, m.Secrets), new ConnectionDefinitionStore(log, m.Definition),
                new Rsa(), new LegacyConnectionPasswordStore(log, m.LegacyPassword), new LegacyPasswordCrypto());
            var name = ValidPath.FromRawName("erp");
            // The named subdirectory is created up front, before CreateAsync stores the parts.
            m.Config.CreateSubdirectory(name);

            var general = new ConnectionGeneral { ConnectionType = ConnectionType.SapRfc };
            var definition = new R3ConnectionDefinition { Host = "sap.example", Client = "800" };
            await connections.CreateAsync(name, general, definition, new UnprotectedSecrets { Password = "pw-123" }, default);

            Assert.Equal(["erp"], connections.Names().Select(n => n.ItemName));
            Assert.Equal(ConnectionType.SapRfc, (await connections.ReadGeneralAsync(name, default)).ConnectionType);
            // ReadDefinitionAsync fills an instance supplied by the caller, so the caller chooses
            // the concrete definition type.
            var read = new R3ConnectionDefinition();
            await connections.ReadDefinitionAsync(name, read, default);
            Assert.Equal(("sap.example", "800"), (read.Host, read.Client));
            // Reading the secrets also takes the definition, and the result is the unprotected
            // form.
            Assert.Equal("pw-123", (await connections.ReadSecretsAsync(name, read, default)).Password);
            // The raw secrets file must not contain the plain password, so what is stored there is
            // the protected form.
            Assert.DoesNotContain("pw-123", File.ReadAllText(m.Secrets.ToPath(name)));

            await connections.DeleteAsync(name, default);
            Assert.Empty(connections.Names());
        }
        finally
        {
            Directory.Delete(dir, recursive: true);
        }
    }
}

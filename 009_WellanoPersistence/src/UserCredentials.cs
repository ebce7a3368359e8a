/*
 * Holds a password hash, its salt, the hash algorithm name and the iteration count, and persists
 * them as JSON.
 */
using System;
using System.Security.Cryptography;
using Wellano.Json;
using Wellano.Persistence.Authentication;

namespace Wellano.Persistence
{
    public sealed class UserCredentials : JsonSerializableObject
    {
        /// <summary>
        /// An unset algorithm reads as SHA1 and unset iterations as 10000, so data without these
        /// members is treated with those values.
        /// </summary>
        private HashAlgorithmName? algorithm;
        private int? iterations;

        public byte[] Salt { get; set; }
        public byte[] Password { get; set; }

        public HashAlgorithmName Algorithm
        {
            get => algorithm ?? HashAlgorithmName.SHA1;
            set => algorithm = value;
        }

        public int Iterations
        {
            get => iterations ?? 10000;
            set => iterations = value;
        }

        public UserCredentials()
        {
            Salt = Array.Empty<byte>();
            Password = Array.Empty<byte>();
        }

        /// <summary>
        /// New credentials get Pbkdf2Hash.DefaultAlgorithm and 1000000 iterations, unlike the
        /// fallbacks used for data read without those members.
        /// </summary>
        public UserCredentials(byte[] password, byte[] salt)
        {
            Password = password;
            Salt = salt;
            Algorithm = Pbkdf2Hash.DefaultAlgorithm;
            Iterations = 1000000;
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case @"salt":
                    Salt = reader.ReadBytes();
                    break;
                case @"password":
                    Password = reader.ReadBytes();
                    break;
                case @"algorithm":
                    {
                        var alg = reader.ReadString();
                        // The name is taken as read; no check is made that it names a known
                        // algorithm.
                        Algorithm = new HashAlgorithmName(alg);
                        break;
                    }
                case @"iterations":
                    Iterations = reader.ReadInt32();
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);

            writer.Write(@"salt", Salt);
            writer.Write(@"password", Password);
            // These go through the properties, so the fallback values are written explicitly even
            // when nothing was read or set.
            writer.Write(@"algorithm", Algorithm.ToString());
            writer.Write(@"iterations", Iterations);
        }
    }
}

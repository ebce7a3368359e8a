/*
 * Derives password hashes with PBKDF2 through Rfc2898DeriveBytes.
 */
using System.Security.Cryptography;

namespace Wellano.Persistence.Authentication;

public static class Pbkdf2Hash
{
	public static readonly HashAlgorithmName DefaultAlgorithm = HashAlgorithmName.SHA512;
	public const int DefaultIterations = 1_000_000;
	public const int LegacyIterations = 10_000;

	public static byte[] Compute(string key, byte[] salt)
	{
		// Defaults: 32-byte output, 1,000,000 iterations, SHA-512.
		return Compute(key, salt, 32, DefaultIterations, DefaultAlgorithm);
	}

	public static byte[] Compute(System.ReadOnlySpan<char> key, System.ReadOnlySpan<byte> salt, int length, int iterations, HashAlgorithmName alg)
	{
		return Rfc2898DeriveBytes.Pbkdf2(key, salt, iterations, alg, length);
	}
}

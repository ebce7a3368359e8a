/*
 * Creates or replaces a user's stored credentials. A random 16-byte salt is hashed with the
 * password via Pbkdf2Hash and written to the user store. Adding checks the name and asks for a new
 * entry, while updating asks the store to overwrite an existing one.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.Persistence.Authentication;

public static class CustomAuthentication
{
	private static Task SetPasswordAsync(this Stores.INamedStore<Core.ValidPath, UserCredentials> store,
		Core.ValidPath userPath,
		string password,
		FileMode fileMode,
		CancellationToken cancellationToken)
	{
		// The salt is stored next to the hash in UserCredentials, and the same salt is needed
		// later to recompute the hash.
		var salt = new byte[16];
		using (var rng = RandomNumberGenerator.Create())
		{
			rng.GetNonZeroBytes(salt);
		}

		var credentials = new UserCredentials(Pbkdf2Hash.Compute(password, salt), salt);

		return store.PutAsync(userPath, fileMode, credentials, cancellationToken);
	}
		
	public static Task AddUserAsync(this Stores.INamedStore<Core.ValidPath, UserCredentials> store, Core.ValidPath userPath, string password, CancellationToken cancellationToken)
	{
		// Length counts UTF-16 characters of the item name only.
		if (userPath.ItemName.Length > 50)
		{
			throw new ArgumentException("Username cannot be longer than 50 characters.");
		}

		// Case-insensitive, so variants of the anonymous identity's id in any letter case are
		// refused as well.
		string anonymousName = AccessControl.AnonymousIdentity.Id;
		if (userPath.ItemName.Equals(anonymousName, StringComparison.OrdinalIgnoreCase))
		{
			throw new ArgumentException($"'{anonymousName}' is a reserved name and cannot be used.");
		}

		// FileMode.CreateNew is the create-only mode, not overwrite.
		return SetPasswordAsync(store, userPath, password, FileMode.CreateNew, cancellationToken);
	}

	public static Task UpdatePasswordAsync(this Stores.INamedStore<Core.ValidPath, UserCredentials> store, Core.ValidPath userPath, string password, CancellationToken cancellationToken)
	{
		// FileMode.Truncate is the mode for replacing an existing entry, not creating one.
		return SetPasswordAsync(store, userPath, password, FileMode.Truncate, cancellationToken);
	}
}

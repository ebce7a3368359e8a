namespace Wellano.Persistence.Stores
{
    /// <summary>
    /// Putting, getting and removing binary content by name from a data store.
    /// </summary>
    public interface IBinaryStore
    {
        /// <summary>
        /// Copy a file (relative paths are allowed).
        /// </summary>
        /// <exception cref="PathMappingViolation">
        /// Old path violates path mapping.
        /// </exception>
        /// <exception cref="IOEx">
        /// File does not exist, etc.
        /// </exception>
        void Copy(string existingPath, string newPath);
    }

    /// <summary>
    /// Sign-in with a user name and password checked by a custom mechanism rather than the built-in
    /// one.
    /// </summary>
    public interface ICustomAuthentication
    {
        /// <summary>
        /// Authenticates the given credentials; the task completes only when the check is done and
        /// can be cancelled.
        /// </summary>
        System.Threading.Tasks.Task AuthenticateCustomAsync(
            string userName,
            string password,
            System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// Like AuthenticateCustomAsync, but reports the outcome as a boolean instead of completing
        /// only on success.
        /// </summary>
        System.Threading.Tasks.Task<bool> TryAuthenticateCustomAsync(
            string userName,
            string password,
            System.Threading.CancellationToken cancellationToken);
    }
}

#pragma warning disable CS1591
namespace Wellano.Net.Spnego {
    /// <summary>
    /// Values are raw SSPI HRESULTs compared against native return codes, so they must match
    /// exactly. Error codes have the high bit set, so they read as large unsigned numbers.
    /// </summary>
    internal enum SecurityStatus : uint {
        /// <summary>
        /// Ok
        /// </summary>
        Ok = 0,
        /// <summary>
        /// The requested function is not supported.
        /// </summary>
        UnsupportedFunction = 0x80090302,
        /// <summary>
        /// The data buffer was too small.
        /// </summary>
        BufferTooSmall = 0x80090321,
        /// <summary>
        /// The context has expired and can no longer be used.
        /// </summary>
        ContextExpired = 0x80090317,
        /// <summary>
        /// Not enough memory available to complete the requested action.
        /// </summary>
        InsufficientMemory = 0x80090300,
        /// <summary>
        /// The handle specified is not valid
        /// </summary>
        InvalidHandle = 0x80090301,
        /// <summary>
        /// The requested security package does not exist.
        /// </summary>
        PackageNotFound = 0x80090305,
        /// <summary>
        /// The token passed in is an invalid token.
        /// </summary>
        InvalidToken = 0x80090308,
        /// <summary>
        /// The security package could not determine the authenticating authority.
        /// </summary>
        NoAuthenticatingAuthority = 0x80090311,
        /// <summary>
        /// The negotiation is not complete; another call is needed.
        /// </summary>
        ContinueNeeded = 0x00090312
    }
}

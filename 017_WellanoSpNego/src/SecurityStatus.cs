namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// The SecurityStatus enumeration type contains metadata about a
    /// security operation's result.
    /// </para>
    /// </summary>
    internal enum SecurityStatus : uint
    {
        /// <summary>
        /// Of these codes, only Ok and ContinueNeeded are treated as success; every other value
        /// becomes a Win32Exception.
        /// </summary>
        Ok = 0x00000000,

        UnsupportedFunction = 0x80090302,

        BufferTooSmall = 0x80090321,

        ContextExpired = 0x80090317,

        InsufficientMemory = 0x8009_0300,

        InvalidHandle = 0x8009_0301,

        PackageNotFound = 0x8009_0305,

        InvalidToken = 0x8009_0308,

        NoAuthenticatingAuthority = 0x8009_0311,

        /// <summary>
        /// The only value here with the high bit clear other than Ok, marking a success code that
        /// needs another round.
        /// </summary>
        ContinueNeeded = 0x0009_0312
    }
}

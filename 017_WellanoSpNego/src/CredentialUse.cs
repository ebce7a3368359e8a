namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// Describes the way that the credentials that are returned by the
    /// AcquireCredentialsHandle function can be used.
    /// </para>
    /// </summary>
    [Flags]
    internal enum CredentialUse : uint
    {
        /// <summary>
        /// <para>Indicates that the credentials to be returned can be used for inbound calls, such as server-side APIs.</para>
        /// </summary>
        Inbound = 0b00000001,

        /// <summary>
        /// <para>Indicates that the credentials to be returned can be used for outbound calls, such as client calls.</para>
        /// </summary>
        Outbound = 0b00000010,

        /// <summary>
        /// <para>Indicates that the credentials to be returned can be used for both inbound and outbound calls.</para>
        /// </summary>
        Both = 0b00000011
    }
}

namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// The SecBufferType enumeration type can be one of the following standard values
    /// combined with zero or more of the SECBUFFER_ATTRCOUNT,
    /// SECBUFFER_READONLY, SECBUFFER_READONLY_WITH_CHECKSUM, and SECBUFFER_RESERVED
    /// flags by using the bitwise OR operation to form a combined value as indicated in
    /// the documentation of individual security support providers for the specific
    /// limitations and capabilities.
    /// </para>
    /// </summary>
    internal enum SecBufferType : int
    {
        /// <summary>
        /// <para>
        /// Indicates a buffer containing authentication token that contains the token for
        /// the requesser to the target system after the call returns. During authentication
        /// between parties, the requersting peer must pass a call with a buffer of type
        /// SECBUFFER_TOKEN while the responding peer to the requester requires a call with
        /// a buffer of SECBUFFER_DATA to interpret the response.
        /// </para>
        /// </summary>
        Token = 2
    }
}

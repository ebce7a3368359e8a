namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// The ContextFlags enumeration lists the context attributes, several of which can be
    /// requested when establishing a context. Every security package supports all flags,
    /// except as noted below for Kerberos.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// The Microsoft Kerberos Security Support Provider (SSP) always allocates the sending
    /// and receiving buffers. Therefore, when you specify the ASC_REQ_ALLOCATE_MEMORY flag
    /// when calling a Kerberos SSP, it is ignored.
    /// </para>
    /// <para>
    /// These values can be combined using the bitwise OR operation to request more than one
    /// attribute. Not all flags work with every package. Read the documentation for the
    /// individual security support providers for the specific limitations and capabilities.
    /// </para>
    /// </remarks>
    [Flags]
    internal enum ContextFlags
    {
        /// <summary>
        /// <para>Delegate.</para>
        /// </summary>
        Delegate = 0x00000001,

        /// <summary>
        /// <para>Mutual.</para>
        /// </summary>
        MutualAuthentication = 0x00000002,

        /// <summary>
        /// <para>Replay.</para>
        /// </summary>
        ReplayDetect = 0x00000004,

        /// <summary>
        /// <para>Sequence.</para>
        /// </summary>
        SequenceDetect = 0x00000008,

        /// <summary>
        /// <para>Confidential.</para>
        /// </summary>
        Confidentiality = 0x00000010,

        /// <summary>
        /// <para>Allocate.</para>
        /// </summary>
        AllocateMemory = 0x00000100,

        /// <summary>
        /// <para>Connection.</para>
        /// </summary>
        Connection = 0x00000800,

        /// <summary>
        /// <para>Enable extended error.</para>
        /// </summary>
        ExtendedError = 0x00008000,
    }
}

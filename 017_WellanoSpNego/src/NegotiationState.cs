namespace Wellano.SpNego
{
    /// <summary>
    /// <para>
    /// enumation of NegotiationState
    /// </para>
    /// </summary>
    internal enum NegotiationState
    {
        /// <summary>
        /// The member names are used as they stand.
        /// </summary>
        Compelte,

        Optimistic,

        InProgress,

        Direct,

        TryMulticred
    }
}

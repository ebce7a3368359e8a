namespace Wellano.SpNego
{
    /// <summary>
    /// <para>Represents native endianness.</para>
    /// </summary>
    internal enum Endianess
    {
        /// <summary>
        /// Network byte order, the alternative to Native.
        /// </summary>
        Network = 0x00000000, // big-endian

        /// <summary>
        /// The value passed on every context call in this code.
        /// </summary>
        Native = 0x00000010
    }
}

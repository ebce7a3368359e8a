namespace Wellano.Connections
{
    /// <summary>
    /// Controls which binary columns are written as hex text.
    /// </summary>
    public enum BinaryConversion
    {
        None = 0,
        LengthExactToHex = 1,
        AllToHex = 2,
        // Another version's mode: the raw value kept as a number.
        Number = 3,
    }
}

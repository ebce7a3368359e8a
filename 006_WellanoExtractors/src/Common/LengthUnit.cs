namespace Wellano.Extractors.Common
{
    /// <summary>
    /// What a column length counts.
    /// </summary>
    public enum LengthUnit
    {
        None,
        Byte,
        Character,
        Digit,
    }
}

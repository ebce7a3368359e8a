namespace Wellano.Connections
{
    /// <summary>
    /// Selects how SAP time values are converted.
    /// </summary>
    public enum SapTimeConversion
    {
        None = 0,
        TimeSpan = 1,
        TimeOfDay = 2,
        // Another version's mode: the raw value kept as a number.
        Number = 3,
    }
}

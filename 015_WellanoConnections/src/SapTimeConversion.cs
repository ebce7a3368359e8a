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
    }
}

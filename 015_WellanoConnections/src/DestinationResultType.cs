namespace Wellano.Connections
{
    /// <summary>
    /// Values are not consecutive, so keep the numbers as they are when adding members.
    /// </summary>
    public enum DestinationResultType
    {
        Push = 0,
        PullJson = 3,
        PullCsv = 5,
        PullParquet = 9,
        // Kinds the runtime names (another version): a stream result and parameter output.
        Stream = 10,
        ParameterOutput = 11,
        // Kinds the test destinations and the corrupt type info name.
        Table = 12,
        NONE = 13,
    }
}

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// A row of the SQL Server distributed cache table, which the migrations create beside the
/// metadata tables.
/// </summary>
public class DistributedCache
{
    public string Id { get; set; } = null!;
    public byte[] Value { get; set; } = null!;
    public DateTimeOffset ExpiresAtTime { get; set; }
    public long? SlidingExpirationInSeconds { get; set; }
    public DateTimeOffset? AbsoluteExpiration { get; set; }
}

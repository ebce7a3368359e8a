namespace Wellano.Rpc;

/// <summary>
/// What a chunk yielded by RpcParser holds and whether its unit or message ends with it.
/// </summary>
public enum ChunkType
{
    UnitIncomplete,
    UnitComplete,
    UnitAndMessageComplete,
    UnitErrorIncomplete,
    UnitErrorAndMessageComplete,
    NotificationIncomplete,
    NotificationComplete,
    EmptyMessage
}

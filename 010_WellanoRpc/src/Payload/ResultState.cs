namespace Wellano.Rpc.Payload;

/// <summary>
/// Whether an RpcResult holds a value or an error.
/// </summary>
public enum ResultState
{
    None,
    Ok,
    Err
}

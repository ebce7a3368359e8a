namespace Wellano.Rpc;

/// <summary>
/// Where RpcParser stands: between messages, or inside a unit, error or notification.
/// </summary>
public enum ParserState
{
    Waiting,
    Unit,
    Error,
    Notification,
    EndOfUnit
}

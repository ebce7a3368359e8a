namespace Wellano.Rpc;

/// <summary>
/// The framing bytes of the RPC protocol; the values match RpcConstants.
/// </summary>
public enum Separator : byte
{
    StartOfText = 0x02,
    EndOfText = 0x03,
    NegativeAcknowledge = 0x15,
    UnitSeparator = 0x1f
}

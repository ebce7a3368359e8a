/*
 * Single-byte framing markers used on the wire. Separators gathers all four into one array so
 * RpcParser can find the next marker with a single IndexOfAny search.
 */
using System;

namespace Wellano.Rpc;

/// <summary>
/// RPC-specific constants.
/// </summary>
public static class RpcConstants
{
    public static readonly ReadOnlyMemory<byte> StartOfText = new byte[] { 0x02 };
    public static readonly ReadOnlyMemory<byte> EndOfText = new byte[] { 0x03 };
    public static readonly ReadOnlyMemory<byte> NegativeAcknowledge = new byte[] { 0x15 };
    public static readonly ReadOnlyMemory<byte> UnitSeparator = new byte[] { 0x1f };
    public static readonly ReadOnlyMemory<byte> Separators = new byte[] { 0x03, 0x15, 0x02, 0x1F };
}

/*
 * Exception that carries a received ErrorInfo and takes its message from that ErrorInfo.
 */
using System;

namespace Wellano.Rpc.Error
{
    public class RpcRequestException : Exception
    {
        public ErrorInfo Error { get; }
        public RpcRequestException(ErrorInfo info) : base(info.Message)
        {
            Error = info;
        }
    }
}

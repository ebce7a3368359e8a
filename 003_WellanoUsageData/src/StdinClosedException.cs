/*
 * Exception with a fixed message signalling that the standard input stream was closed.
 */
using System;

namespace Wellano.UsageData
{
    public sealed class StdinClosedException : Exception
    {
        public StdinClosedException() : base("stdin stream was closed")
        {
        }
    }
}

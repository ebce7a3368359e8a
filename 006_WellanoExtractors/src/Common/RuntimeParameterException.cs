/*
 * Exception type for runtime parameter errors that carries only a message.
 */
using System;

namespace Wellano.Extractors.Common;

public class RuntimeParameterException : Exception
{
    public RuntimeParameterException(string message) : base(message) { }
}

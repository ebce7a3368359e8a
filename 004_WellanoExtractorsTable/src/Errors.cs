/*
 * Defines the exceptions that table extraction raises. They cover an ABAP type with no RFC type
 * mapping, failures in or around a read-table callback, and access errors. Each one only passes
 * its message, and an inner exception where one is given, to its base class.
 */
using System;

namespace Wellano.Extractors.Table
{
    public class AbapToRfcTypeConversionException : InvalidOperationException
    {
        /// <summary>
        /// The message includes the ABAP type's string form.
        /// </summary>
        public AbapToRfcTypeConversionException(ERPConnect.AbapType type)
            : base($"Cannot convert type ABAP type {type} to RFC type")
        { }
    }

    public class ValbetiaReadTableCallbackException : Exception
    {
        public ValbetiaReadTableCallbackException(string callbackName, Exception innerException)
            : base($"An error occured in {callbackName} callback.", innerException)
        { }
    }
    
    public class ValbetiaReadTableException : Exception
    {
        public ValbetiaReadTableException(string message)
            : base(message)
        { }

        public ValbetiaReadTableException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
    
    public class AccessErrorException : Exception {
        public AccessErrorException(string message) : base(message)
        { }
    }

}

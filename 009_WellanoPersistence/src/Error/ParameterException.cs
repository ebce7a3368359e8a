/*
 * Defines the exception for bad parameters; both constructors are private, so instances come only
 * from the static factories, each of which quotes the parameter name inside a fixed message.
 */
using System;

namespace Wellano.Persistence.Error
{
    public class ParameterException : Exception 
    {
        private ParameterException(string message, Exception inner)
            :base(message, inner) { }
        private ParameterException(string message)
            : base(message) { }

        public static ParameterException ValueFormat(string paramName, Exception inner) 
            => new ParameterException("The value supplied for '" + paramName + "' has an invalid format.", inner);
        public static ParameterException Unknown(string paramName, Exception inner)
            => new ParameterException("The parameter '" + paramName + "' is unknown.", inner);
        /// <summary>
        /// The only factory that takes no inner exception.
        /// </summary>
        public static ParameterException NotSupported(string paramName)
            => new ParameterException("For the method of execution only scalar parameters and string lists are supported. '" + paramName + "' is a list or structure.");
    }
}

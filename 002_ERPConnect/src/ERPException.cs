using System;

namespace ERPConnect
{
    /// <summary>
    /// An error of the RFC client: licence, connection, call or data conversion.
    /// </summary>
    public class ERPException : Exception
    {
        public ERPException()
        {
        }

        public ERPException(string message)
            : base(message)
        {
        }

        public ERPException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The called function module raised one of its exceptions; ABAPException holds its name.
    /// </summary>
    public class ABAPProgramException : ERPException
    {
        public ABAPProgramException(string abapException, string message)
            : base(message)
        {
            ABAPException = abapException;
        }

        public string ABAPException { get; }
    }

    /// <summary>
    /// The ABAP runtime ended the call with a system failure (short dump); Description holds the
    /// system's text.
    /// </summary>
    public class ABAPRuntimeException : ERPException
    {
        public ABAPRuntimeException(string description)
            : base(description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    /// <summary>
    /// The user lacks the authorisation for what was asked.
    /// </summary>
    public class NotAuthorizedException : ERPException
    {
        public NotAuthorizedException(string message)
            : base(message)
        {
        }

        public NotAuthorizedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

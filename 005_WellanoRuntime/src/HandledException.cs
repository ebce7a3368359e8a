/*
 * Marks an exception as handled by wrapping it, with Message forwarding to the wrapped exception's
 * message.
 */
using System;

namespace Wellano.Runtime
{
    public class HandledException : Exception
    {
        public override string Message
        {
            get
            {
                return InnerException.Message;
            }
        }

        private HandledException() : base() 
        { 
            
        }

        public HandledException(Exception inner) : base(string.Empty, inner)
        {
            
        }
    }

    public static class ExceptionExtension
    {
        public static HandledException AsHandled(this Exception exception)
        {
            // Null throws. An exception that is already a HandledException is returned unchanged,
            // so wrapping never nests. Anything else is wrapped once.
            return exception switch 
            {
                null => throw new ArgumentNullException(nameof(exception)),
                HandledException h => h,
                _ => new HandledException(exception)
            };
        }
    }
}

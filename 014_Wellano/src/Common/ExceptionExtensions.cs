/*
 * Lets callers test an exception with extension syntax, such as ex.IsErrorBrokenPipe(); each
 * method passes the exception unchanged to the IoHelper method of the same name.
 */
using System;


namespace Wellano.Common
{
    public static class ExceptionExtensions
    {
        public static bool IsErrorSharingViolation(this Exception exception)
        {
            return IoHelper.IsErrorSharingViolation(exception);
        }

        public static bool IsErrorFileExists(this Exception exception)
        {
            return IoHelper.IsErrorFileExists(exception);
        }

        public static bool IsErrorBrokenPipe(this Exception exception)
        {
            return IoHelper.IsErrorBrokenPipe(exception);
        }
    }
}

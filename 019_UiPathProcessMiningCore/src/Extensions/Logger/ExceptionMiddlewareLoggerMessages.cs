/*
 * Error logging for the exception-handling middleware: failed Azure API requests, custom
 * exceptions with their message key and stack trace, cancellations and non-custom exceptions that
 * reach the generic handler, and the request path and body behind an exception. All five log at
 * Error through ILogger extensions generated by LoggerMessage.
 */
namespace UiPath.ProcessMining.Core.Extensions.Logger
{
    using Microsoft.Extensions.Logging;
    using UiPath.ProcessMining.Core.ExceptionHandling;
    using System;
    public static partial class ExceptionMiddlewareLoggerMessages
    {
        [LoggerMessage(Level = LogLevel.Error, Message = "Error occured while making request to Azure API", EventId = 901)]
        public static partial void AzureAPIRequestFailed(this ILogger logger, Exception ex);

        /// <summary>
        /// The stack trace is passed as its own string so that it appears in the message text
        /// itself.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "A custom exception happened: {errorMessageKey}, Stacktrace: '{stackTrace}'", EventId = 903)]
        public static partial void CustomException(this ILogger logger, CustomException ex, ErrorMessageKeys errorMessageKey, string stackTrace);

        [LoggerMessage(Level = LogLevel.Error, Message = "Cancellation request in generic exception handler", EventId = 904)]
        public static partial void CancellationRequestInGenericExceptionHandler(this ILogger logger, Exception ex);

        /// <summary>
        /// No exception object is attached here; its Type, printed by ToString as the full type
        /// name, goes into the text along with the path and body.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Error, Message = "{exceptionType} occurred by request ({requestPath}) with body: {requestBody}", EventId = 905)]
        public static partial void HttpRequestExceptionDetails(this ILogger logger, Type exceptionType, string requestPath, string requestBody);

        [LoggerMessage(Level = LogLevel.Error, Message = "A non-custom exception was caught in generic exception handler (non-custom exceptions should be caught at the point of invocation)", EventId = 902)]
        public static partial void UncaughtNonCustomException(this ILogger logger, Exception ex);
    }
}

/*
 * Captures an exception chain as a JSON-serializable record and reads it back. The record holds
 * the type, message, stack trace and a nested inner error. FromException follows InnerException
 * recursively, so the chain becomes a linked list through Inner. WriteJsonFields and
 * ReadJsonProperty use the same keys, "type", "message", "stacktrace" and "inner", so a written
 * record reads back into the same shape. The extension class gives any exception this conversion.
 */
using System;

using Wellano.Json;

namespace Wellano.Rpc.Error
{
    public class ErrorInfo : JsonSerializableObject
    {
        public Type? ErrorType { get; private set; }
        public string Message { get; private set; } = string.Empty;
        public string? StackTrace { get; private set; }
        public ErrorInfo? Inner { get; private set; }


        /// <summary>
        /// Leaves every property at its default so that ReadJsonProperty can fill them one key at a
        /// time.
        /// </summary>
        public ErrorInfo()
        {
        }

        private ErrorInfo(Type errorType, string message, string stacktrace, ErrorInfo? inner = null)
        {
            ErrorType = errorType;
            Message = message;
            StackTrace = stacktrace;
            Inner = inner;
        }


        public static ErrorInfo FromException(Exception e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            // The innermost exception is converted first, so an exception with two nested causes
            // yields three linked ErrorInfo objects.
            ErrorInfo? inner = null;
            if (e.InnerException != null)
            {
                inner = FromException(e.InnerException);
            }
            return new ErrorInfo(e.GetType(), e.Message, e.StackTrace!, inner);
        }

        public static ErrorInfo FromJson(string json) => JsonReader.FromJson<ErrorInfo>(json);

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "type":
                    // The name is resolved with Type.GetType, so a type that cannot be found in
                    // this process leaves ErrorType null.
                    ErrorType = Type.GetType(reader.ReadString())!;
                    break;
                case "message":
                    Message = reader.ReadString()!;
                    break;
                case "stacktrace":
                    StackTrace = reader.ReadString()!;
                    break;
                case "inner":
                    Inner = reader.ReadObject<ErrorInfo>()!;
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            #pragma warning disable CS8602
            // ErrorType must be set before writing. ToString gives the type's full name, which is
            // what the reading side passes to Type.GetType.
            writer.Write("type", ErrorType!.ToString());
            writer.Write("message", Message);
            writer.Write("stacktrace", StackTrace);
            if (Inner != null)
            {
                // The inner record is written as a nested object only when one exists, so the last
                // error in the chain has no "inner" key.
                writer.WriteNewMemberOrElement();
                writer.WriteName("inner");
                Inner.WriteJson(writer);
            }
            #pragma warning restore CS8602
        }
    }

    public static class ExceptionExtension
    {
        public static ErrorInfo AsErrorInfo(this Exception exception)
            => ErrorInfo.FromException(exception);
    }
}

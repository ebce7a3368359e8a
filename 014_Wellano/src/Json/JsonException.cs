/*
 * Defines an exception type that adds nothing to Exception and offers its three usual
 * constructors: none, a message, or a message with an inner exception.
 */
using System;

namespace Wellano.Json
{
	public class JsonException : Exception
	{
		public JsonException()
		{ }
		public JsonException(string message) : base(message)
		{ }
		public JsonException(string message, Exception innerException) : base(message, innerException)
		{ }
	}
}

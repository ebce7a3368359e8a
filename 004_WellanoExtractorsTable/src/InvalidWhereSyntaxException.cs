/*
 * Wraps a WhereValidationError so that a failed WHERE-sequence check can be thrown. Message and
 * ToString both render the error's text followed by its block number.
 */
using System;

namespace Wellano.Extractors.Table
{
	public sealed class InvalidWhereSyntaxException : Exception
	{
		private WhereValidationError ValidationError { get; }

		public override string Message => $"{ValidationError.Message} at block {ValidationError.BlockNumber}";

		public InvalidWhereSyntaxException(WhereValidationError validationError)
		{
			ValidationError = validationError ?? throw new ArgumentNullException(nameof(validationError));
		}
		public override string ToString()
		{
			return Message;
		}
	}
}

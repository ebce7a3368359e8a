/*
 * String helpers for null or whitespace checks, invariant-culture formatting, and exact parsing of
 * timestamps into DateTime values of UTC kind.
 */
using System;
using System.Globalization;

namespace Wellano.SyntacticSugar
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string value) => String.IsNullOrEmpty(value);
		public static bool IsNullOrWhiteSpace(this string value) => String.IsNullOrWhiteSpace(value);
		public static void ThrowIfNullOrWhiteSpace(this string value, string parameterName)
		{
			if (IsNullOrWhiteSpace(value)) throw new ArgumentException("cannot be null or whitespace", parameterName);
		}

		/// <summary>
		/// A null, empty or whitespace format is returned as it is, without formatting. Otherwise
		/// String.Format throws FormatException when a placeholder has no argument.
		/// </summary>
		public static string ReplaceWith(this string value, params object[] args) => !IsNullOrWhiteSpace(value) ? String.Format(CultureInfo.InvariantCulture, value, args) : value;

		/// <summary>
		/// AssumeUniversal reads a string without a zone as UTC but returns local kind, and
		/// ToUniversalTime converts it back to UTC kind.
		/// </summary>
		public static DateTime AsUtcFromUtc(this string value, string formatString = DateTimeExtensions.UtcPersistenceFormat)
			=> DateTime.ParseExact(value, formatString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUniversalTime();

		/// <summary>
		/// AdjustToUniversal already yields UTC kind, so no extra conversion is needed.
		/// </summary>
		public static DateTime AsUtcFromLocal(this string value, string formatString)
			=> DateTime.ParseExact(value, formatString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal);

		public static bool TryAsUtcFromUniversal(this string value, string formatString, out DateTime dt)
		{
			var success = DateTime.TryParseExact(value, formatString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var dt2);
			// On failure dt is still assigned from a default value, so check the return value
			// before using dt.
			dt = dt2.ToUniversalTime();
			return success;
		}

		public static bool TryAsUtcFromLocal(this string value, string formatString, out DateTime dt)
		{
			var success = DateTime.TryParseExact(value, formatString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out var dt2);
			dt = dt2.ToUniversalTime();
			return success;
		}
	}
}

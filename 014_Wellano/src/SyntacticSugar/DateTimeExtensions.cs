/*
 * Holds fixed invariant-culture timestamp formats: a compact persistence form with a literal T and
 * a trailing Z, and a web form with dashes, an underscore and colons.
 */
using System;
using System.Globalization;

namespace Wellano.SyntacticSugar
{
	public static class DateTimeExtensions
	{
		public const string UtcPersistenceFormat = "yyyyMMdd'T'HHmmss'.'fff'Z'";
		public const string UtcWebFormat = "yyyy-MM-dd_HH:mm:ss.fff";

		public static string AsWebUtcString(this DateTime dt) => dt.ToUniversalTime().ToString(UtcWebFormat, CultureInfo.InvariantCulture);
		/// <summary>
		/// Uses the web format on local time, so the text carries no marker of its zone.
		/// </summary>
		public static string AsWebLocalString(this DateTime dt) => dt.ToLocalTime().ToString(UtcWebFormat, CultureInfo.InvariantCulture);
		public static string AsPersistenceUtcString(this DateTime dt) => dt.ToUniversalTime().ToString(UtcPersistenceFormat, CultureInfo.InvariantCulture);
	}
}

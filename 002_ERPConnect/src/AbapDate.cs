using System;
using System.Globalization;
using Wellano.Common;

namespace ERPConnect
{
	/// <summary>
	/// Represents an ABAP date, e.g. in <see cref="T:ERPConnect.IRfcFunction" /> import and <see cref="T:ERPConnect.IRfcStructure" /> export.
	/// </summary>
	public readonly struct AbapDate
	{
		/// <summary>
		/// <para><see cref="ushort"/> value <c>1</c>.</para>
		/// </summary>
		private const ushort minYear = 1;

		/// <summary>
		/// <para><see cref="ushort"/> value <c>9999</c>.</para>
		/// </summary>
		private const ushort maxYear = 9999;

		/// <summary>
		/// <para><see cref="byte"/> value <c>1</c>.</para>
		/// </summary>
		private const byte minMonth = 1;

		/// <summary>
		/// <para><see cref="byte"/> value <c>12</c>.</para>
		/// </summary>
		private const byte maxMonth = 12;

		/// <summary>
		/// <para>Gets the number of regular days in non-leap years per month index.</para>
		/// </summary>
		private static readonly byte[] daysInMonth365;

		/// <summary>
		/// <para>Gets the number of regular days in leap years per month index.</para>
		/// </summary>
		private static readonly byte[] daysInMonth366;

		/// <summary>
		/// <para><see cref="ushort"/> value <c>1582</c>.</para>
		/// </summary>
		private const ushort yearOfCalendarChange = 1582;

		/// <summary>
		/// <para><see cref="byte"/> value <c>10</c>.</para>
		/// </summary>
		private const byte monthOfCalendarChange = 10;

		/// <summary>
		/// <para><see cref="byte"/> value <c>4</c>.</para>
		/// </summary>
		private const byte lastDayOfJulianCalendar = 4;

		/// <summary>
		/// <para><see cref="byte"/> value <c>15</c>.</para>
		/// </summary>
		private const byte firstDayOfGregorianCalendar = 15;

		/// <summary>
		/// Used to represent julian dates.
		/// </summary>
		internal static readonly JulianCalendar Julius;

		/// <summary>
		/// <para>Used to represent extrapolated gregorian dates.</para>
		/// </summary>
		internal static readonly GregorianCalendar Gregory13;

		/// <summary>
		/// Determines whether a date (without time part) is located in the julian time.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <param name="day"></param>
		/// <returns></returns>
		public static bool IsJulianDate(in ushort year, in byte month, in byte day)
		{
			// The switch month is split at day 4, so 1582-10-04 is Julian while 1582-10-15 onward
			// is Gregorian.
			if (year == yearOfCalendarChange)
			{
				if (monthOfCalendarChange > month || (monthOfCalendarChange == month && lastDayOfJulianCalendar >= day))
				{
					return true;
				}
			}

			// Any earlier year is Julian whatever its month and day; 1582 from the switch day on
			// and later years are not.
			return yearOfCalendarChange > year;
		}

		/// <summary>
		/// <para>Gets the maximum <see cref="T:ERPConnect.AbapDate" /> value of <c>9999-12-31</c>.</para>
		/// </summary>
		public static AbapDate MaxValue { get; }

		/// <summary>
		/// <para>Gets the minimum <see cref="T:ERPConnect.AbapDate" /> value of <c>0001-01-01</c>.</para>
		/// </summary>
		public static AbapDate MinValue { get; }

		/// <summary>
		/// <para>Represents the initial value of the <see cref="T:ERPConnect.AbapDate" /> type: <c>0000-00-00</c></para>
		/// </summary>
		public static AbapDate InitialValue => default(AbapDate);

		/// <summary>
		/// <para>Returns an <see cref="T:ERPConnect.AbapDate" /> value representing the current UTC date.</para>
		/// </summary>
		/// <returns></returns>
		public static AbapDate UtcToday()
		{
			DateTime value = DateTime.UtcNow.Date;
			// The checked casts cannot fail for any DateTime year, month or day, which already lie
			// within 1 to 9999, 1 to 12 and 1 to 31.
			ushort year = checked((ushort)value.Year);
			byte month = checked((byte)value.Month);
			byte day = checked((byte)value.Day);
			return new AbapDate(in year, in month, in day);
		}

		/// <summary>
		/// Gets the day portion as <see cref="byte" /> value.
		/// </summary>
		public byte Day { get; }

		/// <summary>
		/// Gets the month portion as <see cref="byte" /> value.
		/// </summary>
		public byte Month { get; }

		/// <summary>
		/// Gets the year portion as <see cref="ushort" /> value.
		/// </summary>
		public ushort Year { get; }

		/// <summary>
		/// <para><see langword="null"/> field if <paramref name="year" /> is valid, otherwise non-<see langword="null"/> error message.</para>
		/// </summary>
		/// <param name="year"></param>
		/// <returns></returns>
		private static FormattableString CheckYearRange(in ushort year)
		{
			// Year 0 is rejected here; the initial value 0000-00-00 exists only through default
			// and never passes this check.
			if (minYear > year || maxYear < year)
			{
				return $"Must be between {minYear} and {maxYear}.";
			}

			return null;
		}

		/// <summary>
		/// <para><see langword="null"/> field if <paramref name="month" /> is valid, otherwise non-<see langword="null"/> error message.</para>
		/// </summary>
		/// <param name="month"></param>
		private static FormattableString CheckMonthRange(in byte month)
		{
			if (minMonth > month || maxMonth < month)
			{
				return $"Must be between {minMonth} and {maxMonth}.";
			}

			return null;
		}

		/// <summary>
		/// Performs a simple check for whether a <paramref name="year" /> is a leap year.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="checksRange">Whether to check <paramref name="year"/> validity first or just assume it is valid.</param>
		private static bool IsLeapYear(in ushort year, in bool checksRange)
		{
			if (checksRange)
			{
				FormattableString checkLine = CheckYearRange(in year);
				if (checkLine is object)
				{
					throw new ArgumentOutOfRangeException(nameof(year), year, checkLine.ToString());
				}
			}

			// From 1582 on the Gregorian rule applies, so 1700 is not a leap year, while 1500 is
			// under the Julian every-fourth-year rule.
			if (yearOfCalendarChange <= year)
			{
				return year % 4 == 0 && (year % 100 != 0 || year % 400 == 0);
			}

			return year % 4 == 0;
		}

		/// <summary>
		/// Performs a simple check for whether a <paramref name="year" /> is a leap year.
		/// </summary>
		/// <param name="year"></param>
		public static bool IsLeapYear(in ushort year)
		{
			return IsLeapYear(in year, true);
		}

		/// <summary>
		/// <para><see langword="null"/> if valid, otherwise non-<see langword="null"/> error message.</para>
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <param name="day"></param>
		private static FormattableString CheckDayRange(in ushort year, in byte month, in byte day)
		{
			// The month must already be in 1 to 12, since it indexes a 13-entry table whose slot 0
			// is a placeholder; callers run the month check first.
			byte[] daysInMonths = (!IsLeapYear(in year, false)) ? daysInMonth365 : daysInMonth366;
			if (1 > day || day > daysInMonths[month])
			{
				return $"Must be between 1 and {daysInMonths[month]}.";
			}
			// The ten days dropped at the calendar switch do not exist, so 1582-10-05 to
			// 1582-10-14 fail even though October has 31 days.
			if (yearOfCalendarChange == year && monthOfCalendarChange == month)
			{
				byte date = day;
				if (date > lastDayOfJulianCalendar && date < firstDayOfGregorianCalendar)
				{
					return $"Date range 1582-10-05 to 1582-10-14 is invalid.";
				}
			}

			return null;
		}

		/// <summary>
		/// Checks an abap date for validity.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month">March =3</param>
		/// <param name="day"></param>
		/// <exception cref="ArgumentOutOfRangeException" />
		internal static void CheckDateRange(in ushort year, in byte month, in byte day)
		{
			FormattableString checkLine = CheckYearRange(in year);
			if (checkLine is object)
			{
				throw new ArgumentOutOfRangeException(nameof(year), year, checkLine.ToString());
			}

			FormattableString checkLine2 = CheckMonthRange(in month);
			if (checkLine2 is object)
			{
				throw new ArgumentOutOfRangeException(nameof(month), month, checkLine2.ToString());
			}

			FormattableString checkLine3 = CheckDayRange(in year, in month, in day);
			if (checkLine3 is object)
			{
				throw new ArgumentOutOfRangeException(nameof(day), day, checkLine3.ToString());
			}
		}

		/// <summary>
		/// <para>Initializes a new <see cref="AbapDate" /> value from <paramref name="year"/>, <paramref name="month"/>, <paramref name="day"/>, and optionally performs a range check (see remarks).</para>
		/// </summary>
		/// <remarks>This constructor exists so that the default struct constructor is still accessible via the <see cref="InitialValue" /> property.</remarks>
		/// <param name="year"></param>
		/// <param name="month">March = 3</param>
		/// <param name="day"></param>
		private AbapDate(in ushort year, in byte month, in byte day, bool checksRange)
		{
			// Skipping the check is only for callers that have already validated the parts, as
			// TryParse does.
			if (checksRange)
			{
				CheckDateRange(in year, in month, in day);
			}

			Year = year;
			Month = month;
			Day = day;
		}

		/// <summary>
		/// <para>Initializes a new <see cref="AbapDate" /> value from <paramref name="year"/>, <paramref name="month"/>, <paramref name="day"/>.</para>
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month">March = 3</param>
		/// <param name="day"></param>
		public AbapDate(in ushort year, in byte month, in byte day)
			: this(in year, in month, in day, true)
		{
		}

		/// <summary>
		/// Returns a string containing <a href="https://en.wikipedia.org/wiki/ISO_8601#Dates">ISO 8601</a> representation of the date.
		/// </summary>
		public override string ToString()
		{
			// Formats as YYYYMMDD with no separators, the same layout Parse accepts; the initial
			// value gives 00000000.
			return string.Format("{0:0000}{1:00}{2:00}", Year, Month, Day);
		}

		/// <summary>
		/// Whether <paramref name="abapString"/> is composed of 8 times zero, and thus is to be interpreted as the initial date.
		/// </summary>
		/// <param name="abapString"></param>
		private static bool IsInitial(in string abapString)
		{
			// Ordinal comparison so that only the exact eight ASCII zeros count; a null argument
			// returns false here instead of throwing.
			return "00000000".Equals(abapString, StringComparison.Ordinal);
		}

		/// <summary>
		/// Validates that the <paramref name="abapString" /> is in the format YYYYMMDD.
		/// </summary>
		/// <param name="abapString"></param>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <param name="day"></param>
		/// <returns><see langword="null"/> in case of success, otherwise error message.</returns>
		private static FormattableString ParseAbapString(in string abapString, out ushort year, out byte month, out byte day)
		{
			// A null string throws NullReferenceException here, so TryParse and Parse are not
			// null-tolerant past the initial-value check.
			int length = abapString.Length;
			if (8 != length)
			{
				// Out values are zeroed on every failure path because the caller still reads them
				// in its condition.
				year = month = day = 0;
				return $"Expected exactly 8 characters, but '{abapString}' has {length}.";
			}

			char yearDigit1 = abapString[0];
			char yearDigit2 = abapString[1];
			char yearDigit3 = abapString[2];
			char yearDigit4 = abapString[3];
			char monthDigit1 = abapString[4];
			char monthDigit2 = abapString[5];
			char dayDigit1 = abapString[6];
			char dayDigit2 = abapString[7];

			bool areDigits = StringHelper.IsAsciiDigit(in yearDigit1) && StringHelper.IsAsciiDigit(in yearDigit2) && StringHelper.IsAsciiDigit(in yearDigit3) && StringHelper.IsAsciiDigit(in yearDigit4) && StringHelper.IsAsciiDigit(in monthDigit1) && StringHelper.IsAsciiDigit(in monthDigit2) && StringHelper.IsAsciiDigit(in dayDigit1) && StringHelper.IsAsciiDigit(in dayDigit2);

			if (!areDigits)
			{
				year = month = day = 0;
				return $"Expected only decimals digits, but got '{abapString}'.";
			}

			// Four digits can reach at most 9999 and two at most 99, so these unchecked casts
			// cannot overflow; range is checked later.
			year = (ushort)(StringHelper.AsciiDigitToInt(in yearDigit1) * 1000 + StringHelper.AsciiDigitToInt(in yearDigit2) * 100 + StringHelper.AsciiDigitToInt(in yearDigit3) * 10 + StringHelper.AsciiDigitToInt(in yearDigit4));
			month = (byte)(StringHelper.AsciiDigitToInt(in monthDigit1) * 10 + StringHelper.AsciiDigitToInt(in monthDigit2));
			day = (byte)(StringHelper.AsciiDigitToInt(in dayDigit1) * 10 + StringHelper.AsciiDigitToInt(in dayDigit2));
			return null;
		}

		/// <summary>
		/// Attempts to parse a date.
		/// </summary>
		/// <param name="abapString">String date in the format YYYYMMDD.</param>
		/// <param name="abapDate"></param>
		/// <returns><see langword="true"/> if the parsing was successful, otherwise <see langword="false"/>.</returns>
		public static bool TryParse(in string abapString, out AbapDate abapDate)
		{
			if (IsInitial(in abapString))
			{
				abapDate = InitialValue;
				return true;
			}

			// Checks run in this order because CheckDayRange indexes by month and needs a valid
			// month first.
			if (ParseAbapString(in abapString, out ushort year, out byte month, out byte day) is null && CheckYearRange(in year) is null && CheckMonthRange(in month) is null && CheckDayRange(in year, in month, in day) is null)
			{
				abapDate = new AbapDate(in year, in month, in day, false);
				return true;
			}

			// sanitize
			abapDate = InitialValue;
			return false;
		}

		/// <summary>
		/// Parses a date.
		/// </summary>
		/// <param name="abapString">String date in the format YYYYMMDD.</param>
		/// <returns>The parsed value.</returns>
		/// <exception cref="FormatException" />
		/// <exception cref="ArgumentOutOfRangeException" />
		public static AbapDate Parse(in string abapString)
		{
			if (IsInitial(in abapString))
			{
				return InitialValue;
			}

			FormattableString parseError = ParseAbapString(in abapString, out ushort year, out byte month, out byte day);
			if (parseError is object)
			{
				throw new FormatException(parseError.ToString());
			}

			// The public constructor performs the range checks, so out-of-range parts surface as
			// ArgumentOutOfRangeException rather than FormatException.
			return new AbapDate(in year, in month, in day);
		}

		/// <summary>
		/// Returns <see langword="true"/> if <see cref="Year"/> is 0, otherwise tries to construct a date and returns <see langword="true"/> if successful.
		/// </summary>
		/// <param name="value">Will be <see langword="null"/> if <see cref="Year"/> is 0 or the construction fails.</param>
		public bool TryToDateTime(out DateTime? value)
		{
			ushort year = Year;
			// Year 0 only occurs for the initial value, which maps to null and still counts as
			// success.
			if (0 == year)
			{
				value = null;
				return true;
			}

			byte month = Month;
			byte day = Day;
			// 0001-01-01 and 0001-01-02 are rejected: in the Julian calendar they fall before
			// DateTime.MinValue, which would throw.
			if (1 == year && 1 == month && 3 > day)
			{
				value = null;
				return false;
			}

			// Julian dates go through JulianCalendar so the DateTime holds the same day on the
			// proleptic Gregorian timeline used by DateTime.
			Calendar calendar = (!IsJulianDate(in year, in month, in day)) ? Gregory13 : (Calendar)Julius;
			value = new DateTime(Year, Month, Day, 0, 0, 0, 0, calendar, DateTimeKind.Utc);
			return true;
		}

		static AbapDate()
		{
			// Index 0 is unused so that month numbers 1 to 12 index directly.
			daysInMonth365 = new byte[13] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
			daysInMonth366 = new byte[13] { 0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
			Julius = new JulianCalendar();
			Gregory13 = new GregorianCalendar();

			// MaxValue and MinValue go through the checking constructor, so the tables and
			// calendars above must be set before these lines.
			ushort year = 9999;
			byte month = 12;
			byte day = 31;
			MaxValue = new AbapDate(in year, in month, in day);

			year = 1;
			month = 1;
			day = 1;
			MinValue = new AbapDate(in year, in month, in day);
		}
	}
}

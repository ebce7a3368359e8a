using System;
using Wellano.Common;

namespace ERPConnect
{
	/// <summary>
	/// Represents an ABAP date without day part, e.g. in <see cref="T:ERPConnect.IRfcFunction" /> import and <see cref="T:ERPConnect.IRfcStructure" /> export.
	/// </summary>
	public readonly struct AbapPostingPeriod
	{
		/// <summary>
		/// <para>Gets the maximum <see cref="AbapPostingPeriod" /> value of <c>9999-12</c>.</para>
		/// </summary>
		public static AbapPostingPeriod MaxValue { get; }

		/// <summary>
		/// <para>Gets the minimum <see cref="AbapPostingPeriod" /> value of <c>0001-01</c>.</para>
		/// </summary>
		public static AbapPostingPeriod MinValue { get; }

		/// <summary>
		/// <para>Represents the initial value of this struct's type: <c>0000-00</c></para>
		/// </summary>
		public static AbapPostingPeriod InitialValue => default(AbapPostingPeriod);

		/// <summary>
		/// <para>Returns an <see cref="AbapPostingPeriod" /> value representing the current UTC date period part.</para>
		/// </summary>
		/// <returns></returns>
		public static AbapPostingPeriod UtcToday()
		{
			DateTime value = DateTime.UtcNow.Date;
			ushort periodYear = checked((ushort)value.Year);
			byte periodMonth = checked((byte)value.Month);
			return new AbapPostingPeriod(in periodYear, in periodMonth);
		}

		/// <summary>
		/// Gets the year portion as <see cref="ushort" /> value.
		/// </summary>
		public ushort Year { get; }

		/// <summary>
		/// Gets the month portion as <see cref="byte" /> value.
		/// </summary>
		public byte Month { get; }

		/// <summary>
		/// Initializes a new <see cref="AbapPostingPeriod" /> value from <paramref name="year"/>, <paramref name="month"/>.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month">January = 1</param>
		public AbapPostingPeriod(in ushort year, in byte month)
		{
			// Day 1 always exists, so only the year and month are validated here.
			AbapDate.CheckDateRange(in year, in month, 1);
			Year = year;
			Month = month;
		}

		/// <summary>
		/// Returns a string containing <a href="https://en.wikipedia.org/wiki/ISO_8601#Dates">ISO 8601</a> representation of the date.
		/// </summary>
		public override string ToString()
		{
			// Formats as YYYYMM with no separators, the layout Parse expects; the initial value
			// gives 000000.
			return string.Format("{0:0000}{1:00}", Year, Month);
		}

		/// <summary>
		/// Validates that the <paramref name="abapString" /> is in the format YYYYMM.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="FormatException" />
		public static AbapPostingPeriod Parse(in string abapString)
		{
			// Only the exact six ASCII zeros are the initial value; any other value with year 0
			// fails in the constructor.
			if ("000000".Equals(abapString, StringComparison.Ordinal))
			{
				return InitialValue;
			}

			int length = abapString.Length;
			if (6 != length)
			{
				// A null string throws NullReferenceException at the length read rather than
				// FormatException.
				throw new FormatException();
			}

			char yearDigit1 = abapString[0];
			char yearDigit2 = abapString[1];
			char yearDigit3 = abapString[2];
			char yearDigit4 = abapString[3];
			char monthDigit1 = abapString[4];
			char monthDigit2 = abapString[5];
			bool areDigits = StringHelper.IsAsciiDigit(in yearDigit1) && StringHelper.IsAsciiDigit(in yearDigit2) && StringHelper.IsAsciiDigit(in yearDigit3) && StringHelper.IsAsciiDigit(in yearDigit4) && StringHelper.IsAsciiDigit(in monthDigit1) && StringHelper.IsAsciiDigit(in monthDigit2);
			if (!areDigits)
			{
				throw new FormatException();
			}

			ushort year = checked((ushort)(StringHelper.AsciiDigitToInt(in yearDigit1) * 1000 + StringHelper.AsciiDigitToInt(in yearDigit2) * 100 + StringHelper.AsciiDigitToInt(in yearDigit3) * 10 + StringHelper.AsciiDigitToInt(in yearDigit4)));
			byte month = checked((byte)(StringHelper.AsciiDigitToInt(in monthDigit1) * 10 + StringHelper.AsciiDigitToInt(in monthDigit2)));
			// Out-of-range parts such as month 13 throw ArgumentOutOfRangeException from the
			// constructor, not FormatException.
			return new AbapPostingPeriod(in year, in month);
		}

		/// <summary>
		/// <para>Constructs a <see cref="DateTime"/> value with UTC semantics for the first day of the period.</para>
		/// </summary>
		/// <returns><see langword="null"/> for the ABAP initial value.</returns>
		public DateTime? ToDateTime()
		{
			if (0 == Year)
			{
				return null;
			}

			// Unlike AbapDate, no Julian calendar is used, so periods before 1582-10 map to the
			// Gregorian first day.
			return new DateTime(Year, Month, 1, 0, 0, 0, 0, DateTimeKind.Utc);
		}
		
		static AbapPostingPeriod()
		{
			// The struct has no other static fields, so these values can be built at once through
			// the checking constructor.
			ushort year = 9999;
			byte month = 12;
			MaxValue = new AbapPostingPeriod(in year, in month);
			year = 1;
			month = 1;
			MinValue = new AbapPostingPeriod(in year, in month);
		}
	}
}

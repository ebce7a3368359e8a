/*
 * Converts ABAP packed numbers to decimal in two ways: from BCD bytes, where each byte holds two
 * digit nibbles and the last low nibble holds the sign, and from text. Both build the value by
 * adding digit times PlaceValue(index), counting the index down from the highest integer place.
 * Both then add a zero scaled to the last place so that trailing fraction zeros survive in the
 * decimal's scale. The text path first runs a character state machine through the four On*
 * transition methods, which throw FormatException on an illegal order. While doing so it records
 * where the digits start, where the separator is and where the number ends, then sums the digits
 * in a second pass.
 */
using System;
using Wellano.Common;

namespace ERPConnect
{
	/// <summary>
	/// <para>Provides utility methods for converting <c>BCD</c> and <c>char</c> packed numbers to <see cref="decimal"/>.</para>
	/// </summary>
	public readonly struct AbapPackedNumber
	{
		/// <summary>
		/// <para>Part of BCD state machine.</para>
		/// </summary>
		private enum ParserState
		{
			/// <summary>
			/// The Integer, Point and Decimal states each come in a NoSign and a LeadingSign
			/// variant. This remembers whether a leading sign was seen, so that a trailing sign can
			/// then be refused.
			/// </summary>
			Initial,
			LeadingWhitespace,
			IntegerNoSign,
			PointNoSign,
			DecimalNoSign,
			LeadingSign,
			IntegerLeadingSign,
			PointLeadingSign,
			DecimalLeadingSign,
			TrailingSign,
			TrailingWhitespace
		}

		/// <summary>
		/// <para>Gets the place value of a zero-based index where zero is the place value of a one. Valid range is from <c>-14</c> to <c>27</c>.</para>
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		private static decimal PlaceValue(in short index)
		{
			// Negative indices build 1 with scale equal to minus the index, so -2 gives 0.01
			// carrying two decimal places. Indices 0 to 19 come from integer literals. Indices 20
			// to 27 exceed ulong and are built from 96-bit parts. Any other index throws.
			switch (index)
			{
				case -14:
					return new decimal(1, 0, 0, false, 14);

				case -13:
					return new decimal(1, 0, 0, false, 13);

				case -12:
					return new decimal(1, 0, 0, false, 12);

				case -11:
					return new decimal(1, 0, 0, false, 11);

				case -10:
					return new decimal(1, 0, 0, false, 10);

				case -9:
					return new decimal(1, 0, 0, false, 9);

				case -8:
					return new decimal(1, 0, 0, false, 8);

				case -7:
					return new decimal(1, 0, 0, false, 7);

				case -6:
					return new decimal(1, 0, 0, false, 6);

				case -5:
					return new decimal(1, 0, 0, false, 5);

				case -4:
					return new decimal(1, 0, 0, false, 4);

				case -3:
					return new decimal(1, 0, 0, false, 3);

				case -2:
					return new decimal(1, 0, 0, false, 2);

				case -1:
					return new decimal(1, 0, 0, false, 1);

				case 0:
					return decimal.One;

				case 1:
					return 10;

				case 2:
					return 100;

				case 3:
					return 1000;

				case 4:
					return 10000;

				case 5:
					return 100000;

				case 6:
					return 1000000;

				case 7:
					return 10000000;

				case 8:
					return 100000000;

				case 9:
					return 1000000000;

				case 10:
					return 10000000000L;

				case 11:
					return 100000000000L;

				case 12:
					return 1000000000000L;

				case 13:
					return 10000000000000L;

				case 14:
					return 100000000000000L;

				case 15:
					return 1000000000000000L;

				case 16:
					return 10000000000000000L;

				case 17:
					return 100000000000000000L;

				case 18:
					return 1000000000000000000L;

				case 19:
					return 10000000000000000000uL;

				case 20:
					return new decimal(1661992960, 1808227885, 5, isNegative: false, 0);

				case 21:
					return new decimal(-559939584, 902409669, 54, isNegative: false, 0);

				case 22:
					return new decimal(-1304428544, 434162106, 542, isNegative: false, 0);

				case 23:
					return new decimal(-159383552, 46653770, 5421, isNegative: false, 0);

				case 24:
					return new decimal(-1593835520, 466537709, 54210, isNegative: false, 0);

				case 25:
					return new decimal(1241513984, 370409800, 542101, isNegative: false, 0);

				case 26:
					return new decimal(-469762048, -590869294, 5421010, isNegative: false, 0);

				case 27:
					return new decimal(-402653184, -1613725636, 54210108, isNegative: false, 0);

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// <para>Parses an SAP BCD variable and returns the result.</para>
		/// </summary>
		/// <param name="bcdBytesSegment">Where the size of the segment is between 1 and 16 bytes.</param>
		/// <param name="decimalsCount">Maximum is 14.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentOutOfRangeException" />
		/// <exception cref="PackedNumberIntegerPartOutOfRangeException" />
		/// <exception cref="PackedNumberPrecisionOutOfRangeException" />
		public static decimal ToDecimal(in ArraySegment<byte> bcdBytesSegment, in int decimalsCount)
		{
			// Sixteen bytes is the largest size, giving 31 digit nibbles plus the sign nibble.
			int sizeInBytes = bcdBytesSegment.Count;
			if (16 < sizeInBytes || 1 > sizeInBytes)
			{
				throw new ArgumentOutOfRangeException(nameof(sizeInBytes));
			}

			if (14 < decimalsCount)
			{
				throw new ArgumentOutOfRangeException(nameof(decimalsCount));
			}

			// packed hexadecimals are represented in twice as many digits as there are bytes
			byte skippableDigitsCount = checked((byte)(2 * sizeInBytes - 1));
			// The final nibble is the sign, so N bytes carry 2N-1 digits; for example, 3 bytes
			// carry 5 digits. Decimals cannot exceed that count.
			if (decimalsCount > skippableDigitsCount)
			{
				throw new ArgumentOutOfRangeException(nameof(decimalsCount));
			}

			// For 3 bytes with 2 decimals this gives 3 integer digits.
			byte integerDigitsCount = checked((byte)(skippableDigitsCount - decimalsCount));
			byte[] bytes = bcdBytesSegment.Array;
			int currentByte = bcdBytesSegment.Offset;
			byte currentBytesHexDigits = 0;
			byte digitsCount = skippableDigitsCount;
			bool isFirstNibble = true;
			bool isInvalidIntegerPart = false;
			short currentIndex;
			decimal result;
			byte integerNibblesBeyondRange;
			byte fracFragmentedZeroes;
			// A decimal holds at most 28 integer places, so 29 to 31 integer digits (only possible
			// with 15 or 16 bytes) are accepted only if the surplus leading nibbles are zero.
			// These nibbles are consumed here, and parsing continues with 28 integer places. When
			// isFirstNibble is false, the loop resumes at the low nibble of the byte already read.
			switch (integerDigitsCount)
			{
				case 31:
					currentBytesHexDigits = bytes[currentByte++];
					if (currentBytesHexDigits != 0)
					{
						isInvalidIntegerPart = true;
						break;
					}

					// the next byte's first nibble is the 29th integer place
					currentBytesHexDigits = bytes[currentByte++];
					isInvalidIntegerPart = (currentBytesHexDigits >> 4) != 0;
					isFirstNibble = false;
					// has 28 integer places left
					integerDigitsCount = 28;
					digitsCount = checked((byte)(integerDigitsCount + decimalsCount));
					break;

				case 30:
					currentBytesHexDigits = bytes[currentByte++];
					isInvalidIntegerPart = currentBytesHexDigits != 0;
					// has 28 integer places left
					integerDigitsCount = 28;
					digitsCount = checked((byte)(integerDigitsCount + decimalsCount));
					break;

				case 29:
					currentBytesHexDigits = bytes[currentByte++];
					isInvalidIntegerPart = (currentBytesHexDigits >> 4) != 0;
					isFirstNibble = false;
					// has 28 integer places left
					integerDigitsCount = 28;
					digitsCount = checked((byte)(integerDigitsCount + decimalsCount));
					break;

				default:
					isInvalidIntegerPart = false;
					break;
			}

			if (isInvalidIntegerPart)
			{
				throw new PackedNumberIntegerPartOutOfRangeException();
			}

			currentIndex = integerDigitsCount;
			result = default(decimal);
			integerNibblesBeyondRange = 0;
			fracFragmentedZeroes = 0;
			// Each pass takes the next nibble, alternating high and low. The index is decremented
			// before use, so the first digit lands at integerDigitsCount-1. Trace: bytes 12 34 5C
			// with 2 decimals give nibbles 1 to 5 at indices 2 down to -2, yielding 123.45.
			for (int i = 0; digitsCount > i; i = checked(i + 1))
			{
				currentIndex = checked((short)(currentIndex - 1));
				byte currentNibbleDigit;
				if (isFirstNibble)
				{
					currentBytesHexDigits = bytes[currentByte++];
					currentNibbleDigit = (byte)(currentBytesHexDigits >> 4);
				}
				else
				{
					// (even number of nibbles -> second nibble)
					currentNibbleDigit = (byte)(currentBytesHexDigits & 0xF);
				}

				// Zeros before any nonzero digit count as leading. Zeros after one count as
				// pending zeros, which the next nonzero digit resets. Neither kind enters the
				// precision check below.
				if (currentNibbleDigit == 0)
				{
					// allow for leading zeros
					if (decimal.Zero == result)
					{
						integerNibblesBeyondRange = checked((byte)(integerNibblesBeyondRange + (byte)1));
					}
					else
					{
						fracFragmentedZeroes = checked((byte)(fracFragmentedZeroes + (byte)1));
					}
				}
				else
				{
					// reset in-between zeroes
					fracFragmentedZeroes = 0;
					result += (decimal)currentNibbleDigit * PlaceValue(in currentIndex);
				}

				// The expression is the zero-based span from the first nonzero digit to the latest
				// nonzero one. Reaching 28 means 29 significant digits, more than a decimal can
				// hold.
				if (28 <= checked(i - integerNibblesBeyondRange - fracFragmentedZeroes))
				{
					throw new PackedNumberPrecisionOutOfRangeException();
				}

				// alternate between dual nibbles and single nibbles
				isFirstNibble = !isFirstNibble;
			}

			// Adding zero at the last index raises the scale without changing the value. Nibbles
			// 1, 2, 0, 0 with 3 decimals sum to 1.2, which then becomes 1.200.
			if (0 < fracFragmentedZeroes)
			{
				// SAP trims away fragmented fraction zeroes and returns the number as string with a trailing zero. So we emulate that addition.
				result += decimal.Zero * PlaceValue(in currentIndex);
			}

			// With the nibble counts above, the loop always ends on a high nibble, so the low
			// nibble of the last byte read is the sign. Every value other than 13, such as C,
			// gives the positive result.
			if (13 != (currentBytesHexDigits & 0xF))
			{
				return result;
			}

			// sign nibble D marks a negative number
			return -result;
		}

		#region State machine methods

		/// <summary>
		/// Whitespace before any digit stays leading. After digits, a trailing sign or more
		/// whitespace it becomes trailing, and that state then rejects any further digit, separator
		/// or sign.
		/// </summary>
		private static ParserState OnWhitespace(in ParserState parserState)
		{
			ParserState result;
			switch (parserState)
			{
				case ParserState.Initial:
				case ParserState.LeadingWhitespace:
					result = ParserState.LeadingWhitespace;
					break;

				case ParserState.IntegerNoSign:
				case ParserState.DecimalNoSign:
				case ParserState.IntegerLeadingSign:
				case ParserState.DecimalLeadingSign:
				case ParserState.TrailingSign:
				case ParserState.TrailingWhitespace:
					result = ParserState.TrailingWhitespace;
					break;

				case ParserState.LeadingSign:
					throw new FormatException("No whitespace allowed after leading sign.");

				case ParserState.PointNoSign:
				case ParserState.PointLeadingSign:
					throw new FormatException("No whitespace allowed after decimal separator.");

				default:
					throw new InvalidOperationException(parserState.ToString());
			}

			return result;
		}

		/// <summary>
		/// A sign before the digits is leading. A sign directly after integer or decimal digits
		/// becomes trailing, but only if no leading sign was seen. A second sign throws.
		/// </summary>
		private static ParserState OnSign(in ParserState parserState)
		{
			ParserState result;
			switch (parserState)
			{
				case ParserState.Initial:
				case ParserState.LeadingWhitespace:
					result = ParserState.LeadingSign;
					break;

				case ParserState.IntegerNoSign:
				case ParserState.DecimalNoSign:
					result = ParserState.TrailingSign;
					break;

				case ParserState.LeadingSign:
				case ParserState.IntegerLeadingSign:
				case ParserState.DecimalLeadingSign:
				case ParserState.TrailingSign:
					throw new FormatException("Not more than one sign allowed.");

				case ParserState.PointNoSign:
				case ParserState.PointLeadingSign:
					throw new FormatException("No sign allowed after decimal separator.");

				case ParserState.TrailingWhitespace:
					throw new FormatException("Sign not allowed after trailing whitespace.");

				default:
					throw new InvalidOperationException(parserState.ToString());
			}

			return result;
		}

		/// <summary>
		/// Digits keep the current integer or decimal state, and a digit right after a separator
		/// switches to the decimal state. The sign variant is always carried over.
		/// </summary>
		private static ParserState OnNumber(in ParserState parserState)
		{
			ParserState result;
			switch (parserState)
			{
				case ParserState.Initial:
				case ParserState.LeadingWhitespace:
					result = ParserState.IntegerNoSign;
					break;

				case ParserState.LeadingSign:
					result = ParserState.IntegerLeadingSign;
					break;

				case ParserState.IntegerNoSign:
					result = ParserState.IntegerNoSign;
					break;

				case ParserState.IntegerLeadingSign:
					result = ParserState.IntegerLeadingSign;
					break;

				case ParserState.PointNoSign:
					result = ParserState.DecimalNoSign;
					break;

				case ParserState.PointLeadingSign:
					result = ParserState.DecimalLeadingSign;
					break;

				case ParserState.DecimalNoSign:
					result = ParserState.DecimalNoSign;
					break;

				case ParserState.DecimalLeadingSign:
					result = ParserState.DecimalLeadingSign;
					break;

				case ParserState.TrailingSign:
				case ParserState.TrailingWhitespace:
					throw new FormatException("No digits allowed after trailing sign or whitespace.");

				default:
					throw new InvalidOperationException(parserState.ToString());
			}

			return result;
		}

		/// <summary>
		/// A separator is legal only once, and only after at least one integer digit.
		/// </summary>
		private static ParserState OnSeparator(in ParserState parserState)
		{
			ParserState result;
			switch (parserState)
			{
				case ParserState.IntegerNoSign:
					result = ParserState.PointNoSign;
					break;

				case ParserState.IntegerLeadingSign:
					result = ParserState.PointLeadingSign;
					break;

				case ParserState.PointNoSign:
				case ParserState.DecimalNoSign:
				case ParserState.PointLeadingSign:
				case ParserState.DecimalLeadingSign:
					throw new FormatException("Not more than one decimal separator allowed.");

				case ParserState.Initial:
				case ParserState.LeadingWhitespace:
				case ParserState.LeadingSign:
					throw new FormatException("Decimal separator must be preceded by at least one integer place.");

				case ParserState.TrailingSign:
				case ParserState.TrailingWhitespace:
					throw new FormatException("No decimal separator allowed after trailing sign or whitespace.");

				default:
					throw new InvalidOperationException(parserState.ToString());
			}

			return result;
		}

		#endregion

		/// <summary>
		/// <para>Parses the ABAP string representation of a packed number from leftmost to rightmost. Also tolerates a leading or trailing sign and surrounding whitespace.</para>
		/// </summary>
		/// <param name="abapString"></param>
		/// <returns></returns>
		/// <exception cref="FormatException" />
		/// <exception cref="ArgumentOutOfRangeException" />
		public static decimal ToDecimal(in string abapString)
		{
			// lastDigitIndex is an exclusive end: the position of the first trailing space or of
			// the trailing sign.
			int? firstDigitIndex = null;
			int? lastDigitIndex = null;
			int? separatorIndex = null;
			bool isPositive = true;
			ParserState state = ParserState.Initial;
			int length = abapString.Length;
			for (int i = 0; length > i; i = checked(i + 1))
			{
				var c = abapString[i];
				// Any FormatException from a transition or from an unknown character is rethrown
				// with one common message, keeping the original as the inner exception.
				try
				{
					int newValue;
					switch (c)
					{
						case ' ':
							state = OnWhitespace(in state);
							// Only the first trailing space sets the end. After a trailing sign
							// the end is already set, so for "12- " the number ends at the sign.
							if (state == ParserState.TrailingWhitespace && !lastDigitIndex.HasValue)
							{
								newValue = (lastDigitIndex ?? i);
								lastDigitIndex = newValue;
							}

							break;

						case '-':
							// The flag is set before the transition; if the transition throws, the
							// whole parse fails anyway.
							isPositive = false;
							state = OnSign(in state);
							if (state == ParserState.TrailingSign)
							{
								lastDigitIndex = i;
							}

							break;

						case '+':
							state = OnSign(in state);
							if (state == ParserState.TrailingSign)
							{
								lastDigitIndex = i;
							}

							break;

						case '9':
						case '8':
						case '7':
						case '6':
						case '5':
						case '4':
						case '3':
						case '2':
						case '1':
						case '0':
							// Only the first digit's position is kept, even when it is a zero, so
							// leading zeros count toward the place limits below.
							newValue = (firstDigitIndex ?? i);
							firstDigitIndex = newValue;
							state = OnNumber(in state);
							break;

						case ',':
						case '.':
							separatorIndex = i;
							state = OnSeparator(in state);
							break;

						default:
							throw new FormatException($"Character {c} is not allowed.");
					}
				}
				catch (FormatException ex)
				{
					throw new FormatException("Error while parsing packed number.", ex);
				}
			}

			if (!firstDigitIndex.HasValue)
			{
				throw new FormatException("At least one integer place is required.");
			}

			if (!lastDigitIndex.HasValue)
			{
				// With no trailing sign or space, the digits run to the end of the string.
				lastDigitIndex = length;
			}

			if (!separatorIndex.HasValue)
			{
				// Without a separator, all digits are integer places and the decimal count comes
				// out as 0.
				separatorIndex = lastDigitIndex;
			}

			// For "-12.50": first digit 1, separator 3, end 6, giving 2 integer places and 6-1-3 =
			// 2 decimal places.
			int integerPlacesCount = checked(separatorIndex.Value - firstDigitIndex.Value);
			int decimalPlacesCount = (lastDigitIndex.Value == separatorIndex.Value) ? (0) : checked(lastDigitIndex.Value - 1 - separatorIndex.Value);
			int totalDigitsCount = checked(integerPlacesCount + decimalPlacesCount);
			if (28 < totalDigitsCount)
			{
				throw new ArgumentOutOfRangeException(nameof(abapString), abapString, "Maximum supported total places is 28.");
			}

			if (14 < decimalPlacesCount)
			{
				throw new ArgumentOutOfRangeException(nameof(abapString), abapString, "Maximum allowed decimal places is 14.");
			}

			decimal result = default(decimal);
			// initializes the loop with the initial index
			short placeValueIndex = checked((short)integerPlacesCount);
			// The separator position is skipped. The index drops before use, so "-12.50" places
			// its digits at 1, 0, -1 and -2, summing to 12.5. Zero digits are not added because
			// they contribute nothing.
			for (int i = firstDigitIndex.Value; lastDigitIndex.Value > i; i = checked(i + 1))
			{
				if (separatorIndex.Value != i)
				{
					placeValueIndex = checked((short)(placeValueIndex - 1));
					// only digits and the separator lie in this range
					byte currentDigit = checked((byte)(abapString[i] - '0'));
					if (0 < currentDigit)
					{
						result += currentDigit * PlaceValue(in placeValueIndex);
					}
				}
			}

			// This step runs unconditionally. For "-12.50" the index ends at -2, and adding 0.00
			// turns 12.5 into 12.50. With no decimals the index ends at 0 and the scale stays 0.
			result += decimal.Zero * PlaceValue(in placeValueIndex);
			if (!isPositive)
			{
				return -result;
			}

			return result;
		}
	}
}

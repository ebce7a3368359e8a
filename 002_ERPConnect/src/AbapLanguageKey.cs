using System;
using System.Collections.Generic;
using Wellano.Common;

namespace ERPConnect
{
	/// <summary>
	/// <para>Provides utility members for converting ABAP one and two character language keys to each other.</para>
	/// </summary>
	public static class AbapLanguageKey
	{
		/// <summary>
		/// <para>A map of the two character language keys (<c>Language</c> column) in direction to the one character language keys (<c>Spras</c> column).</para>
		/// <para>Initialized with data from <c>BSEG-SPRAS</c> on 2024-02-09, the last 4 entries from <c>T002-SPRAS</c>.</para>
		/// </summary>
		private static readonly Dictionary<string, string> TwoToOneMap;

		/// <summary>
		/// <para>A map of one character language keys in direction to the two character language keys.</para>
		/// <para>Initialized with data from <c>BSEG-SPRAS</c> on 2024-02-09, the last 4 entries from <c>T002-SPRAS</c>.</para>
		/// </summary>
		private static readonly Dictionary<string, string> OneToTwoMap;

		/// <summary>
		/// OneToTwoMap is filled first and TwoToOneMap is derived from it, so every entry stays
		/// reversible; a duplicate two-letter value would throw on Add.
		/// </summary>
		static AbapLanguageKey()
		{
			// 41 = count of initialized entries
			TwoToOneMap = new Dictionary<string, string>(41);
			OneToTwoMap = new Dictionary<string, string>(41)
			{
				{ "0", "SR" },
				{ "1", "ZH" },
				{ "2", "TH" },
				{ "3", "KO" },
				{ "4", "RO" },
				{ "5", "SL" },
				{ "6", "HR" },
				{ "7", "MS" },
				{ "8", "UK" },
				{ "9", "ET" },
				{ "A", "AR" },
				{ "B", "HE" },
				{ "C", "CS" },
				{ "D", "DE" },
				{ "E", "EN" },
				{ "F", "FR" },
				{ "G", "EL" },
				{ "H", "HU" },
				{ "I", "IT" },
				{ "J", "JA" },
				{ "K", "DA" },
				{ "L", "PL" },
				{ "M", "ZF" },
				{ "N", "NL" },
				{ "O", "NO" },
				{ "P", "PT" },
				{ "Q", "SK" },
				{ "R", "RU" },
				{ "S", "ES" },
				{ "T", "TR" },
				{ "U", "FI" },
				{ "V", "SV" },
				{ "W", "BG" },
				{ "X", "LT" },
				{ "Y", "LV" },
				{ "Z", "Z1" },
				{ "a", "AF" },
				{ "b", "IS" },
				{ "c", "CA" },
				{ "d", "SH" },
				{ "i", "ID" }
			};

			// Each two-letter key here is distinct, so the reverse map gets exactly one entry per
			// one-letter key.
			foreach (KeyValuePair<string, string> entry in OneToTwoMap)
			{
				TwoToOneMap.Add(entry.Value, entry.Key);
			}
		}

		/// <summary>
		/// Converts the 1 character language key to the corresponding 2 character language key.
		/// </summary>
		/// <param name="oneCharKey">1 char key. If it has only 1 character (after trimming superfluous spaces away), and the map has a matching entry, it is returned, otherwise the method throws.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentException"/>
		/// <exception cref="ArgumentNullOrEmptyException"/>
		public static string OneToTwoCharKey(string oneCharKey)
		{
			if (string.IsNullOrEmpty(oneCharKey))
			{
				// Null and empty both throw here; only whitespace passes on to be trimmed, then
				// fails the length check.
				throw new ArgumentNullOrEmptyException("oneCharKey");
			}

			// Trimming lets padded input such as "E " match; keys are case sensitive, so "e" and
			// "E" differ.
			oneCharKey = oneCharKey.Trim();
			if (oneCharKey.Length != 1)
			{
				throw new ArgumentException("parameter must have length of 1 character (without spaces)");
			}

			// Lowercase keys such as "a" and "i" are distinct entries from their uppercase
			// counterparts.
			if (OneToTwoMap.TryGetValue(oneCharKey, out string? mapValue))
			{
				return mapValue;
			}

			throw new ArgumentException("unknown 1-character language key");
		}

		/// <summary>
		/// Converts the 2 character language key to the corresponding 1 character language key.
		/// </summary>
		/// <param name="twoCharKey">2 char key. If it has only 2 characters (after trimming superfluous spaces away), and the map has a matching entry, it is returned, otherwise the method throws.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentException"/>
		/// <exception cref="ArgumentNullOrEmptyException"/>
		public static string TwoToOneCharKey(string twoCharKey)
		{
			if (string.IsNullOrEmpty(twoCharKey))
			{
				throw new ArgumentNullOrEmptyException("twoCharKey");
			}

			twoCharKey = twoCharKey.Trim();
			if (twoCharKey.Length != 2)
			{
				throw new ArgumentException("parameter must have length of 2 characters (without spaces)");
			}

			// Lookup is ordinal and case sensitive, so "en" is not found while "EN" maps to "E".
			if (TwoToOneMap.TryGetValue(twoCharKey, out string? mapValue))
			{
				return mapValue;
			}

			throw new ArgumentException("no matching 1-character language key found");
		}

		/// <summary>
		/// Returns a 1 character language key as it is, converts any other key via <see cref="TwoToOneCharKey(string)"/>, and defaults to <c>E</c> for <see langword="null"/> or empty input.
		/// </summary>
		/// <param name="languageKey">1 or 2 character language key.</param>
		/// <exception cref="ArgumentException"/>
		public static string GetOneCharKey(string? languageKey)
		{
			if (string.IsNullOrEmpty(languageKey))
			{
				// Null or empty defaults to the English key.
				return "E";
			}

			// A single character is returned unchecked, even if it is not in the map; longer input
			// is trimmed and mapped.
			if (languageKey.Length == 1)
			{
				return languageKey;
			}

			return TwoToOneCharKey(languageKey);
		}
	}
}

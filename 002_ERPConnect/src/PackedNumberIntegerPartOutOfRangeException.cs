using System;

namespace ERPConnect
{
	/// <summary>
	/// <para>Thrown when the integer part of a packed number has more places than a <see cref="decimal"/> can hold.</para>
	/// </summary>
	public class PackedNumberIntegerPartOutOfRangeException : InvalidOperationException
	{
		/// <summary>
		/// Raised when more than 28 integer places carry non-zero digits.
		/// </summary>
		public PackedNumberIntegerPartOutOfRangeException()
			: base("A packed number exceeds the maximum supported integer places of 28.")
		{
		}
	}
}

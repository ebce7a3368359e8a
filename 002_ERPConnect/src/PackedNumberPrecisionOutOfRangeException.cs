using System;

namespace ERPConnect
{
	/// <summary>
	/// <para>Thrown when a packed number has more significant digits than a <see cref="decimal"/> can hold.</para>
	/// </summary>
	public class PackedNumberPrecisionOutOfRangeException : InvalidOperationException
	{
		/// <summary>
		/// 28 matches the largest number of significant digits the decimal scale can express.
		/// </summary>
		public PackedNumberPrecisionOutOfRangeException()
			: base("A packed number exceeds the maximum supported precision of 28.")
		{
		}
	}
}

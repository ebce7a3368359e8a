/*
 * Helpers that wrap arrays, strings and MemoryStream contents as ArraySegment views, and write
 * segments to streams.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Wellano.SyntacticSugar
{
	public static class ArrayExtensions
	{
		/// <summary>
		/// A single shared zero-length segment, never null.
		/// </summary>
		public static readonly ArraySegment<byte> EmptySegment = new ArraySegment<byte>(Array.Empty<byte>());

		public static ArraySegment<T> AsSegment<T>(this T[] array) where T : struct => new ArraySegment<T>(array, 0, array.Length);
		/// <summary>
		/// If start is beyond the array length the count comes out negative, and the ArraySegment
		/// constructor throws ArgumentOutOfRangeException.
		/// </summary>
		public static ArraySegment<T> AsSegment<T>(this T[] array, int start) where T : struct => new ArraySegment<T>(array, start, checked(array.Length - start));
		public static ArraySegment<T> AsSegment<T>(this T[] array, int start, int length) where T : struct => new ArraySegment<T>(array, start, length);

		public static ArraySegment<char> AsSegment(this string s)
		{
			// ToCharArray makes a fresh copy, so the segment owns its own array.
			var array = s.ToCharArray();
			return new ArraySegment<char>(array, 0, array.Length);
		}

		/// <summary>
		/// Returns a view of the MemoryStream content in one chunk
		/// </summary>
		public static ArraySegment<byte> GetContentView(this MemoryStream ms) => new ArraySegment<byte>(ms.GetBuffer(), 0, checked((int)ms.Length));

		public static void Write<T>(this T s, ArraySegment<byte> bytes) where T : Stream
		{
			s.Write(bytes.Array, bytes.Offset, bytes.Count);
		}
		public static Task WriteAsync<T>(this T s, ArraySegment<byte> bytes, CancellationToken cancellationToken) where T : Stream
		{
			var array = bytes.Array;
			return s.WriteAsync(array, bytes.Offset, bytes.Count, cancellationToken);
		}
	}
}

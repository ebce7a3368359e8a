/*
 * Null-check helpers that throw ArgumentNullException with the given parameter name, plus
 * IntoEnumerable, which lazily yields one item as a sequence.
 */
using System;
using System.Collections.Generic;

namespace Wellano.SyntacticSugar
{
	public static class ObjectExtensions
	{
		/// <summary>
		/// Value types are boxed here, so only a null Nullable value counts as null.
		/// </summary>
		public static void ThrowIfNull(this object value, string parameterName)
		{
			if (value == null) throw new ArgumentNullException(parameterName);
		}

		public static T GetOrThrowIfNull<T>(this T value, string parameterName) where T : class
		{
			if (value is null) throw new ArgumentNullException(parameterName);
			return value;
		}

		public static IEnumerable<T> IntoEnumerable<T>(this T item)
		{
			yield return item;
		}
	}
}

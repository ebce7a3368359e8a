using System;

namespace Wellano.SyntacticSugar
{
	public static class InterfaceExtensions
	{
		/// <summary>
		/// C# language supports equality for nullable IEquatable but not equality with a null operand
		/// </summary>
		public static bool NullableEquals<T>(this T self, T other) where T : IEquatable<T> => self == null && other == null || self != null && other != null && self.Equals(other);
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Wellano.SyntacticSugar;

namespace Wellano.Json
{
	/// <summary>
	/// Reads JSON value by value from a TextReader. A comma before a value is passed over by every
	/// read; Skip passes over a comma alone when one is next, or else over one whole value.
	/// ReadObjectStart and ReadArrayStart return false at a null, and at the end of the enclosing
	/// array, which they consume; ReadName returns null at the end of an object, which it consumes.
	/// </summary>
	public sealed class JsonReader
	{
		private readonly TextReader reader;
		private readonly StringBuilder text = new StringBuilder();

		public JsonReader(TextReader reader)
		{
			this.reader = reader ?? throw new ArgumentNullException(nameof(reader));
		}

		public static T FromJson<T>(string json) where T : IJsonSerializable, new()
		{
			var value = new T();
			return ReadJson(value, json) ? value : default;
		}

		public static bool ReadJson(IJsonSerializable instance, string json)
		{
			using var stringReader = new StringReader(json);
			return instance.ReadJson(new JsonReader(stringReader));
		}

		#region Tokens

		private int PeekNonWhiteSpace()
		{
			var c = reader.Peek();
			while (c == ' ' || c == '\t' || c == '\r' || c == '\n')
			{
				reader.Read();
				c = reader.Peek();
			}
			return c;
		}

		private int PeekValue()
		{
			var c = PeekNonWhiteSpace();
			if (c != ',') return c;
			reader.Read();
			return PeekNonWhiteSpace();
		}

		private static JsonException Unexpected(int c, string expected) =>
			new JsonException(c < 0 ? $"Unexpected end of JSON, expected {expected}" : $"Unexpected '{(char)c}', expected {expected}");

		private string ReadQuoted()
		{
			reader.Read();
			text.Clear();
			while (true)
			{
				var c = reader.Read();
				if (c < 0) throw Unexpected(c, "'\"'");
				if (c == '"') return text.ToString();
				if (c != '\\')
				{
					text.Append((char)c);
					continue;
				}
				c = reader.Read();
				switch (c)
				{
				case 'b': text.Append('\b'); break;
				case 'f': text.Append('\f'); break;
				case 'n': text.Append('\n'); break;
				case 'r': text.Append('\r'); break;
				case 't': text.Append('\t'); break;
				case 'u':
					var hex = new char[4];
					if (reader.ReadBlock(hex, 0, 4) != 4 || !ushort.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var code))
						throw new JsonException("Invalid \\u escape");
					text.Append((char)code);
					break;
				case '"': case '\\': case '/': text.Append((char)c); break;
				default: throw Unexpected(c, "an escape");
				}
			}
		}

		/// <summary>
		/// Reads a string, number, true, false or null; quoted is false for all but a string.
		/// </summary>
		private string ReadScalar(out bool quoted)
		{
			var c = PeekValue();
			quoted = c == '"';
			if (quoted) return ReadQuoted();
			text.Clear();
			while (c >= 0 && c != ',' && c != '}' && c != ']' && c != ':' && c != '{' && c != '[' && c != '"' && !char.IsWhiteSpace((char)c))
			{
				text.Append((char)reader.Read());
				c = reader.Peek();
			}
			if (text.Length == 0) throw Unexpected(c, "a value");
			return text.ToString();
		}

		private T Parse<T>(Func<string, T> parse) => Parse(ReadScalar(out _), parse);

		private static T Parse<T>(string s, Func<string, T> parse)
		{
			try
			{
				return parse(s);
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
			{
				throw new JsonException($"Invalid value '{s}'", ex);
			}
		}

		/// <summary>
		/// Passes over a comma when one is next, otherwise over one whole value.
		/// </summary>
		public void Skip()
		{
			if (PeekNonWhiteSpace() == ',') reader.Read();
			else SkipValue();
		}

		private void SkipValue()
		{
			var c = PeekValue();
			if (c != '{' && c != '[')
			{
				ReadScalar(out _);
				return;
			}
			reader.Read();
			for (var depth = 1; depth > 0;)
			{
				c = PeekNonWhiteSpace();
				if (c < 0) throw Unexpected(c, "the end of a value");
				if (c == '"') { ReadQuoted(); continue; }
				reader.Read();
				if (c == '{' || c == '[') depth++;
				else if (c == '}' || c == ']') depth--;
			}
		}

		#endregion

		#region Objects and arrays

		private bool ReadStart(char bracket)
		{
			var c = PeekValue();
			if (c == bracket || c == ']')
			{
				reader.Read();
				return c == bracket;
			}
			if (c == 'n' && ReadString() == null) return false;
			throw Unexpected(c, $"'{bracket}'");
		}

		public bool ReadObjectStart() => ReadStart('{');

		public bool ReadArrayStart() => ReadStart('[');

		/// <summary>
		/// Returns the next member name, or null after the end of the object.
		/// </summary>
		public string ReadName()
		{
			var c = PeekValue();
			if (c == '}')
			{
				reader.Read();
				return null;
			}
			if (c != '"') throw Unexpected(c, "a member name");
			var name = ReadQuoted();
			c = PeekNonWhiteSpace();
			if (c != ':') throw Unexpected(c, "':'");
			reader.Read();
			return name;
		}

		/// <summary>
		/// Passes over the members left and the end of the object.
		/// </summary>
		public void ReadObjectEnd()
		{
			while (ReadName() != null) SkipValue();
		}

		private bool TryReadArrayEnd()
		{
			if (PeekValue() != ']') return false;
			reader.Read();
			return true;
		}

		/// <summary>
		/// Passes over the elements left and the end of the array.
		/// </summary>
		public void ReadArrayEnd()
		{
			while (!TryReadArrayEnd()) SkipValue();
		}

		/// <summary>
		/// Calls readElement for each element until the array ends, or until readElement returns
		/// false; from then on readElement has read what it wanted and the array is left as it
		/// stands. Returns false when no array starts here.
		/// </summary>
		public bool ReadArray(Func<JsonReader, bool> readElement)
		{
			if (!ReadArrayStart()) return false;
			while (!TryReadArrayEnd())
			{
				if (!readElement(this)) break;
			}
			return true;
		}

		private bool ReadElements<T>(Func<T> read, Action<T> add)
		{
			if (!ReadArrayStart()) return false;
			while (!TryReadArrayEnd()) add(read());
			return true;
		}

		public bool ReadStrings(Action<string> add) => ReadElements(ReadString, add);

		public bool ReadNumbers(Action<decimal> add) => ReadElements(ReadNumber, add);

		public bool ReadBooleans(Action<bool> add) => ReadElements(ReadBoolean, add);

		/// <summary>
		/// A null gives an empty list.
		/// </summary>
		public List<string> ReadStrings()
		{
			var list = new List<string>();
			ReadStrings(list.Add);
			return list;
		}

		public T ReadObject<T>() where T : IJsonSerializable, new()
		{
			var value = new T();
			return value.ReadJson(this) ? value : default;
		}

		public List<T> ReadObjects<T>() where T : IJsonSerializable, new() => ReadObjects(() => new T());

		public List<T> ReadObjects<T>(Func<T> create) where T : IJsonSerializable
		{
			var list = new List<T>();
			AddObjects(create, list);
			return list;
		}

		public void AddObjects<T>(ICollection<T> target) where T : IJsonSerializable, new() => AddObjects(() => new T(), target);

		/// <summary>
		/// Adds each element of the array to target; a null adds nothing, and so do null elements.
		/// </summary>
		public void AddObjects<T, TItem>(Func<T> create, ICollection<TItem> target) where T : TItem, IJsonSerializable
		{
			ReadElements(create, item =>
			{
				if (item.ReadJson(this)) target.Add(item);
			});
		}

		#endregion

		#region Scalars

		public string ReadString()
		{
			var s = ReadScalar(out var quoted);
			return !quoted && s == "null" ? null : s;
		}

		public bool ReadBoolean() => Parse(bool.Parse);

		public int ReadInt32() => Parse(s => int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture));

		public ushort ReadUInt16() => Parse(s => ushort.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture));

		public decimal ReadNumber() => Parse(s => decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));

		/// <summary>
		/// Reads an enum by name, in any case, or by number.
		/// </summary>
		public T ReadEnum<T>() where T : struct, Enum => Parse(s => Enum.Parse<T>(s, true));

		public byte[] ReadBytes()
		{
			var s = ReadString();
			return s == null ? null : Parse(s, Convert.FromBase64String);
		}

		public DateTime ReadTimestamp() => Parse(s => s.AsUtcFromUtc());

		public TimeSpan ReadDuration() => Parse(s => TimeSpan.ParseExact(s, "c", CultureInfo.InvariantCulture));

		#endregion
	}
}

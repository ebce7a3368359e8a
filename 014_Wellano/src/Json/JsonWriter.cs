using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Wellano.SyntacticSugar;

namespace Wellano.Json
{
	/// <summary>
	/// Writes JSON straight to a TextWriter. Every member, element or opening bracket first calls
	/// WriteNewMemberOrElement, which writes the comma when one is due; an explicit call before
	/// them writes no second comma. A member whose value is null is left out, except objects
	/// and WriteNull.
	/// </summary>
	public sealed class JsonWriter
	{
		private readonly TextWriter writer;
		private readonly bool indented;
		private int depth;
		private bool hasElement;
		private bool elementStarted;

		public JsonWriter(TextWriter writer, bool indented = true)
		{
			this.writer = writer ?? throw new ArgumentNullException(nameof(writer));
			this.indented = indented;
		}

		public static string ToJson(IJsonSerializable value)
		{
			using var stringWriter = new StringWriter(CultureInfo.InvariantCulture);
			value.WriteJson(new JsonWriter(stringWriter));
			return stringWriter.ToString();
		}

		#region Structure

		public void WriteNewMemberOrElement()
		{
			if (elementStarted) return;
			if (hasElement) writer.Write(',');
			if (indented && 0 < depth) NewLine(depth);
			elementStarted = true;
		}

		private void NewLine(int indent)
		{
			writer.Write('\n');
			for (var i = 0; i < indent; i++) writer.Write('\t');
		}

		private void WriteStart(char bracket)
		{
			WriteNewMemberOrElement();
			writer.Write(bracket);
			depth++;
			hasElement = false;
			elementStarted = false;
		}

		private void WriteEnd(char bracket)
		{
			depth--;
			if (indented && hasElement) NewLine(depth);
			writer.Write(bracket);
			hasElement = true;
			elementStarted = false;
		}

		public void WriteObjectStart() => WriteStart('{');
		public void WriteObjectEnd() => WriteEnd('}');
		public void WriteArrayStart() => WriteStart('[');
		public void WriteArrayEnd() => WriteEnd(']');

		/// <summary>
		/// Writes a member name; its value follows with the next write.
		/// </summary>
		public void WriteName(string name)
		{
			WriteNewMemberOrElement();
			WriteQuoted(name);
			writer.Write(indented ? ": " : ":");
		}

		private void WriteRaw(string token)
		{
			WriteNewMemberOrElement();
			writer.Write(token);
			hasElement = true;
			elementStarted = false;
		}

		private void WriteQuoted(string value)
		{
			writer.Write('"');
			foreach (var c in value)
			{
				switch (c)
				{
				case '"': writer.Write("\\\""); break;
				case '\\': writer.Write("\\\\"); break;
				case '\n': writer.Write("\\n"); break;
				case '\r': writer.Write("\\r"); break;
				case '\t': writer.Write("\\t"); break;
				default:
					if (c < ' ') writer.Write("\\u" + ((int)c).ToString("x4", CultureInfo.InvariantCulture));
					else writer.Write(c);
					break;
				}
			}
			writer.Write('"');
		}

		#endregion

		#region Elements

		public void WriteNull() => WriteRaw("null");

		public void Write(string value)
		{
			if (value == null) { WriteNull(); return; }
			WriteNewMemberOrElement();
			WriteQuoted(value);
			hasElement = true;
			elementStarted = false;
		}

		public void Write(bool value) => WriteRaw(value ? "true" : "false");
		public void Write(long value) => WriteRaw(value.ToString(CultureInfo.InvariantCulture));
		public void Write(ulong value) => WriteRaw(value.ToString(CultureInfo.InvariantCulture));
		public void Write(decimal value) => WriteRaw(value.ToString(CultureInfo.InvariantCulture));
		public void Write(double value) => WriteRaw(value.ToString("R", CultureInfo.InvariantCulture));

		public void Write(IJsonSerializable value)
		{
			if (value == null) WriteNull();
			else value.WriteJson(this);
		}

		#endregion

		#region Members

		public void WriteNull(string name)
		{
			WriteName(name);
			WriteNull();
		}

		public void Write(string name, string value)
		{
			if (value == null) return;
			WriteName(name);
			Write(value);
		}

		public void Write(string name, bool? value) { if (value.HasValue) { WriteName(name); Write(value.Value); } }
		public void Write(string name, long? value) { if (value.HasValue) { WriteName(name); Write(value.Value); } }
		public void Write(string name, ulong? value) { if (value.HasValue) { WriteName(name); Write(value.Value); } }
		public void Write(string name, decimal? value) { if (value.HasValue) { WriteName(name); Write(value.Value); } }
		public void Write(string name, double? value) { if (value.HasValue) { WriteName(name); Write(value.Value); } }

		/// <summary>
		/// Enums are written by name, which ReadEnum reads back. Where a value has alias names, the
		/// first declared one is written, as enum formatting may pick any of them.
		/// </summary>
		public void Write(string name, Enum value) => Write(name, value is null ? null
			: Array.Find(value.GetType().GetFields(), f => f.IsStatic && value.Equals(f.GetValue(null)))?.Name ?? value.ToString());

		public void Write(string name, byte[] value) => Write(name, value == null ? null : Convert.ToBase64String(value));

		/// <summary>
		/// Unlike other members, a null object is written as null. Generic, so that an object that
		/// is also a list is written as itself.
		/// </summary>
		public void Write<T>(string name, T value) where T : IJsonSerializable
		{
			WriteName(name);
			Write(value);
		}

		public void Write(string name, IEnumerable<string> values)
		{
			if (values == null) return;
			WriteArray(name, values, Write);
		}

		public void Write<T>(string name, IEnumerable<T> values) where T : IJsonSerializable
		{
			if (values == null) return;
			WriteArray(name, values, value => Write((IJsonSerializable)value));
		}

		public void WriteArray<T>(string name, IEnumerable<T> values, Action<T> writeElement)
		{
			WriteName(name);
			WriteArrayStart();
			foreach (var value in values)
			{
				WriteNewMemberOrElement();
				writeElement(value);
			}
			WriteArrayEnd();
		}

		public void WriteEmptyArray(string name)
		{
			WriteName(name);
			WriteArrayStart();
			WriteArrayEnd();
		}

		/// <summary>
		/// UTC in the persistence format, for example 20240131T235959.123Z.
		/// </summary>
		public void WriteTimestamp(string name, DateTime? value) => Write(name, value?.AsPersistenceUtcString());

		public void WriteDuration(string name, TimeSpan? value) => Write(name, value?.ToString("c", CultureInfo.InvariantCulture));

		public void WriteDate(string name, DateTime? value) => Write(name, value?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

		public void WriteTime(string name, TimeSpan? value) => Write(name, value?.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture));

		#endregion
	}
}

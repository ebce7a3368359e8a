/*
 * Destination output settings kept as JSON: a required column name converter, whose
 * ColumnNameStyle is read and written, plus an optional SapDateConverter.
 */
using System;
using Wellano.Extractors.Conversion;
using Wellano.Json;

namespace Wellano.Extractors.Common
{
	public class DestinationSettings : JsonSerializableObject
	{
		public DestinationSettings(ColumnNameConverter columnNameConverter)
		{
			ColumnNameConverter = columnNameConverter ?? throw new ArgumentNullException(nameof(columnNameConverter));
		}

		public ColumnNameConverter ColumnNameConverter { get; }

		public SapDateConverter SapDateConverter { get; set; }

		public override void ReadJsonProperty(JsonReader reader, string member)
		{
			switch (member)
			{
				case "columnNameStyle":
					// JSON updates the style on the existing converter instance instead of
					// replacing it, so the converter passed to the constructor, and anyone sharing
					// it, sees the change.
					ColumnNameConverter.ColumnNameStyle = (ColumnNameStyle)reader.ReadEnum<ColumnNameStyle>();
					break;
				case "sapDateConverter":
					SapDateConverter = reader.ReadObject<SapDateConverter>();
					break;
				default:
					base.ReadJsonProperty(reader, member);
					break;
			}
		}

		public override void WriteJsonFields(JsonWriter writer)
		{
			base.WriteJsonFields(writer);
			writer.Write("columnNameStyle", ColumnNameConverter.ColumnNameStyle);
			writer.Write("sapDateConverter", SapDateConverter);
		}
	}
}

namespace Wellano.Json
{
	/// <summary>
	/// A JSON object whose members are read one by one through ReadJsonProperty and written by
	/// WriteJsonFields.
	/// </summary>
	public abstract class JsonSerializableObject : IJsonSerializable
	{
		public virtual bool ReadJson(JsonReader reader)
		{
			if (!reader.ReadObjectStart()) return false;
			for (var member = reader.ReadName(); member != null; member = reader.ReadName())
				ReadJsonProperty(reader, member);
			return true;
		}

		/// <summary>
		/// Unknown members are skipped.
		/// </summary>
		public virtual void ReadJsonProperty(JsonReader reader, string member) => reader.Skip();

		public virtual void WriteJson(JsonWriter writer)
		{
			writer.WriteObjectStart();
			WriteJsonFields(writer);
			writer.WriteObjectEnd();
		}

		public virtual void WriteJsonFields(JsonWriter writer)
		{
		}
	}
}

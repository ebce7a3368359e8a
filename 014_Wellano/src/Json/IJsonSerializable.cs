namespace Wellano.Json
{
	/// <summary>
	/// An object that reads itself from a JsonReader and writes itself to a JsonWriter.
	/// </summary>
	public interface IJsonSerializable
	{
		/// <summary>
		/// Returns false when no value for this object stands at the reader's position (a JSON
		/// null, or the end of the enclosing array).
		/// </summary>
		bool ReadJson(JsonReader reader);

		void WriteJson(JsonWriter writer);
	}
}

using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Persistence.Helper;

namespace Wellano.UsageData;

/// <summary>
/// Usage statistics about a single connection.
/// </summary>
public class ConnectionUsageStatistics : JsonSerializableObject
{
	/// <summary>
	/// Creates a new <see cref="ConnectionUsageStatistics"/> instance.
	/// </summary>
	/// <param name="connectionType">Type of the connection.</param>
	/// <param name="name">The name of the connection.</param>
	public ConnectionUsageStatistics(ConnectionType connectionType, string name)
	{
		this.ConnectionType = connectionType;
		// The name is stored only as an FNV-1a hash string, so the plain connection name never
		// enters the usage data.
		this.Name = HashHelper.ToFNV1aString(name);
	}

	/// <summary>
	/// Gets the type of the connection.
	/// </summary>
	public ConnectionType ConnectionType { get; private set; }

	/// <summary>
	/// Gets the name of the connection.
	/// </summary>
	public string Name { get; private set; }

	/// <summary>
	/// Creates a new <see cref="ConnectionUsageStatistics"/> instance.
	/// </summary>
	public ConnectionUsageStatistics() : this(default, string.Empty) { }

	/// <inheritdoc />
	public override void ReadJsonProperty(JsonReader reader, string member)
	{
		switch (member)
		{
			case nameof(ConnectionType):
				this.ConnectionType = reader.ReadEnum<ConnectionType>();
				break;
			case nameof(Name):
				// Read back as is, without hashing again, because the written value is already the
				// hash.
				this.Name = reader.ReadString();
				break;
			default:
				base.ReadJsonProperty(reader, member);
				break;
		}
	}

	/// <inheritdoc />
	public override void WriteJsonFields(JsonWriter writer)
	{
		base.WriteJsonFields(writer);

		writer.Write(nameof(ConnectionType), this.ConnectionType);
		writer.Write(nameof(Name), this.Name);
	}
}

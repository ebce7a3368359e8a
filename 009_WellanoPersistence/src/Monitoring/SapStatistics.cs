/*
 * Holds a run's SAP version, deployment model, system id, application server and product name as a
 * JSON-serializable object, used as RunStatistics' sapStatistics value. The constructor passes the
 * system id and application server through HashHelper.ToFNV1aString. ReadJsonProperty assigns
 * stored strings directly, so the JSON holds the hashed forms and reading them back does not apply
 * the helper a second time. Members this class does not know are handed to the base class.
 */
using Wellano.Extractors.Metadata;
using Wellano.Json;
using Wellano.Persistence.Helper;

namespace Wellano.Persistence.Monitoring;
public class SapStatistics : JsonSerializableObject
{
    #region Properties

    public int Version { get; private set; }
    public SapDeploymentModel DeploymentModel { get; private set; }
    public string SystemId { get; private set; }
    public string ApplicationServer { get; private set; }
    public string ProductName { get; private set; }

    #endregion Properties

    /// <summary>
    /// Defaults used before JSON is read; the empty ids still pass through the hash helper.
    /// </summary>
    public SapStatistics() : this(0, SapDeploymentModel.Unknown, string.Empty, string.Empty, string.Empty)
    {
    }

    public SapStatistics(int version, SapDeploymentModel deploymentModel, string sapSystemId, string sapApplicationServer, string productName)
    {
        Version = version;
        DeploymentModel = deploymentModel;
        SystemId = HashHelper.ToFNV1aString(sapSystemId);
        ApplicationServer = HashHelper.ToFNV1aString(sapApplicationServer);
        ProductName = productName;
    }

    #region Methods

    public override void ReadJsonProperty(JsonReader reader, string member)
    {
        switch (member)
        {
            // Member names equal the property names written by WriteJsonFields.
            case "Version":
                Version = reader.ReadInt32();
                break;

            case "DeploymentModel":
                DeploymentModel = reader.ReadEnum<SapDeploymentModel>();
                break;

            case "SystemId":
                SystemId = reader.ReadString()!;
                break;

            case "ApplicationServer":
                ApplicationServer = reader.ReadString()!;
                break;

            case "ProductName":
                ProductName = reader.ReadString()!;
                break;

            default:
                base.ReadJsonProperty(reader, member);
                break;
        }
    }

    public override void WriteJsonFields(JsonWriter writer)
    {
        // Base fields are written first, then the members that ReadJsonProperty reads back.
        base.WriteJsonFields(writer);
        writer.Write("Version", Version);
        writer.Write("DeploymentModel", DeploymentModel);
        writer.Write("SystemId", SystemId);
        writer.Write("ApplicationServer", ApplicationServer);
        writer.Write("ProductName", ProductName);
    }

    #endregion Methods
}

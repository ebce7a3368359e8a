using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UiPath.ProcessMining.Core.Extensions;

namespace UiPath.ProcessMining.Core.Apps;

public static class AppSerialization
{
    /// <summary>
    /// Serialize this <see cref="AppModel"/> to JSON in its expanded (non-reference) representation.
    /// </summary>
    public static string SerializeApp(AppModelDto model) => Serialize(model);

    /// <summary>
    /// Serialize this object to JSON
    /// </summary>
    public static string Serialize<T>(T model)
    {
        // Field ids are treated as empty by default under this resolver, and all property names
        // are written in camel case, so output matches the app JSON format.
        var resolver = new FieldIdsAreDefaultEmptyContractResolver()
        {
            NamingStrategy = new CamelCaseNamingStrategy(),
        };
        return JsonConvert.SerializeObject(
            model,
            new JsonSerializerSettings { ContractResolver = resolver }
        );
    }

    public static string ReSerialize(JObject model)
    {
        // Round-tripping through AppModelDto drops properties the model does not know and
        // normalizes values before writing them back out.
        var app = JsonConvert.DeserializeObject<AppModelDto>(JsonConvert.SerializeObject(model));
        return SerializeApp(app);
    }
}

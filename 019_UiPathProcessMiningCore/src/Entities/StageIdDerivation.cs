using System.Security.Cryptography;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Stage ids that follow from their app's id, so an app's stages can be found without a lookup.
/// </summary>
public readonly partial struct StageId
{
    /// <summary>
    /// The app's own stage shares the app's id.
    /// </summary>
    public static StageId BasedOn(AppId appId) => new(appId.Value);

    /// <summary>
    /// The published stage gets a fixed id of its own, hashed from the app's id.
    /// </summary>
    public static StageId PublishedStageIdFromAppId(AppId appId)
    {
        var hash = SHA256.HashData([.. appId.Value.ToByteArray(), .. "published"u8]);
        return new StageId(new Guid(hash.AsSpan(0, 16)));
    }
}

using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Storage;

namespace UiPath.ProcessMining.Core.Services.Deviations;

public class DeviationService
{
    private const string DeviationsContainer = "accepted-deviations";

    /// <summary>
    /// Where the accepted deviations of a stage's process (and process tree) are kept, named as the
    /// process tree blob beside it.
    /// </summary>
    public static BlobLocation AcceptedDeviationsBlobLocation(StageId id, ProcessId? processId, ProcessTreeId? processTreeId) =>
        new(DeviationsContainer,
            StorageConstants.GeneratePath(id,
                (processId, processTreeId) switch
                {
                    (null, null) => "accepted-deviations.json",
                    (null, _) => $"accepted-deviations-{processTreeId}.json",
                    (_, null) => $"accepted-deviations-{processId}.json",
                    _ => $"accepted-deviations-{processId.Value}-{processTreeId!.Value}.json"
                }));
}

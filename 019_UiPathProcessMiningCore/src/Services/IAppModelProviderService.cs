/*
 * Declares how app model JSON is obtained, either for an existing ingestion or for a new one on a
 * stage type, plus the latest edit version for a new ingestion and conversion of an AppModelDto
 * into an AppModel.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Services;
public interface IAppModelProviderService
{
    Task<string> GetAppModelJsonForIngestion(AppId appId, IngestionId ingestionId, CancellationToken cancellationToken);
    Task<string?> GetAppModelJsonForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken);
    Task<EditVersion> GetLatestEditForNewIngestionAsync(AppId appId, StageType stageType, CancellationToken cancellationToken);
    AppModel FromDto(AppModelDto app, AppModelDetails details, bool internalPmtFieldsOptional = false);
}

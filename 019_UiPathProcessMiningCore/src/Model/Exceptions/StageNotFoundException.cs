/*
 * Not Found errors for a stage that is not valid for an app, all using the InvalidStageForApp key.
 * The stage is identified either by stage id with an optional app id or by stage type with an app
 * id, and each is rendered with ToString under the stage and appid details.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class StageNotFoundException : NotFoundException
{
    public StageNotFoundException(StageId stageId, AppId? appId = null) :
        base(
            ErrorMessageKeys.InvalidStageForApp,
            new Dictionary<string, string>
            {
                ["stage"] = stageId.ToString(),
                ["appid"] = appId.ToString() ?? string.Empty,
            })
    {
    } 
    public StageNotFoundException(StageType stageType, AppId appId) :
        base(
            ErrorMessageKeys.InvalidStageForApp, 
            new Dictionary<string, string>
            {
                ["stage"] = stageType.ToString(),
                ["appid"] = appId.ToString(),
            })
    {
    }
}

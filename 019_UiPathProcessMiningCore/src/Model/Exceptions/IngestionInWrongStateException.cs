/*
 * Bad request error derived from BadRequestException. It reports a stage id and that stage's
 * current ingestion status as text under id and state.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class IngestionInWrongStateException : BadRequestException
{
    public IngestionInWrongStateException(StageId stageId, IngestionStatus ingestionStatus) :
        base(
            ErrorMessageKeys.IngestionInWrongState,
            new Dictionary<string, string>()
            {
                ["id"] = stageId.ToString(),
                ["state"] = ingestionStatus.ToString()
            })
    {
    }
}

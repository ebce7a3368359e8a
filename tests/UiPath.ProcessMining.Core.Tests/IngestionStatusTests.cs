/*
 * Checks that a workflow return code maps to an ingestion status by its named member first, and
 * only otherwise by numeric range. Unnamed 299 gives Failed, 400 gives TransformingData, and 300
 * throws BadRequestException.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Tests;

public class IngestionStatusTests
{
    [Fact]
    public void Return_codes_map_by_name_first_then_by_range()
    {
        Assert.Equal(IngestionStatus.TransformingData, IngestionStatusUtil.FromReturnCode(WorkflowStatus.CancelRunFailed));
        Assert.Equal(IngestionStatus.Failed, IngestionStatusUtil.FromReturnCode(WorkflowStatus.RunCancelled));
        Assert.True(IngestionStatusUtil.FromReturnCode(WorkflowStatus.RunSucceededWithWarning).IsSuccess());
        Assert.Equal(IngestionStatus.Failed, IngestionStatusUtil.FromReturnCode((WorkflowStatus)299));
        Assert.Equal(IngestionStatus.TransformingData, IngestionStatusUtil.FromReturnCode((WorkflowStatus)400));
        Assert.Throws<BadRequestException>(() => IngestionStatusUtil.FromReturnCode((WorkflowStatus)300));
    }
}

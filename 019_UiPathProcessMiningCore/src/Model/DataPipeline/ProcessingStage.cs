/*
 * Stages are numbered from 1, so 0 matches no member; Uninitialized is 6.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public enum ProcessingStage
{
    Processing = 1,
    Waiting,
    Completed,
    Failed,
    LoadedWaitingMap,
    Uninitialized,
    WaitingProcessing,
}

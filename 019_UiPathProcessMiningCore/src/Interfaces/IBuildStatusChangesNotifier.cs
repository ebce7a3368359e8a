/*
 * Takes one BuildEvent and a cancellation token and returns a Task to await.
 */
using UiPath.ProcessMining.DbtExecution;

namespace UiPath.ProcessMining.Core.Interfaces;

public interface IBuildStatusChangesNotifier
{
    public Task Notify(BuildEvent message, CancellationToken cancellationToken);
}

/*
 * Three agent states; Pending is 0, the value of an unset field.
 */
namespace UiPath.ProcessMining.Core.Model.Agentic;

public enum AgentStatus
{
    Pending,
    Successful,
    Failed
}

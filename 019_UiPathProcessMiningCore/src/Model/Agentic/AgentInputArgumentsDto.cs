/*
 * Positional record that carries a command, its arguments and a system agent name as three
 * strings.
 */
namespace UiPath.ProcessMining.Core.Model.Agentic;

public record AgentInputArgumentsDto(
  string Command,
  string Args,
  string SystemAgentName
) { }

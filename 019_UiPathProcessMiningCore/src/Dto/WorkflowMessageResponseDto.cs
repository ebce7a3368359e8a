/*
 * Returns a workflow task's message; the run, workflow and task identifiers may be null.
 */
namespace UiPath.ProcessMining.Core.Dto;

using Entities;

public record WorkflowMessageResponseDto(
    string? WorkflowRunId,
    string? WorkflowId,
    AppId AppId,
    string? WorkflowTaskId,
    int WorkflowTaskAttempt,
    ErrorReporting.TranslatableMessageDto Message);

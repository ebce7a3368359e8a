/*
 * Try-lookup of a process by an optional id; when it returns true, process is not null.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Model.Queries;

public delegate bool TryGetProcessFunc(ProcessId? processId, [NotNullWhen(true)] out IProcessDefinition ?process);

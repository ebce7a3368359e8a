/*
 * Carry a process app edit as two strings, and the edit versions a post returns.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Entities;

namespace UiPath.ProcessMining.Core.Apps.ProcessAppEdits;

public record ProcessAppEditDto(string Type, string Model);

public record ProcessAppEditsPostResponseDto(IList<EditVersion> Versions);

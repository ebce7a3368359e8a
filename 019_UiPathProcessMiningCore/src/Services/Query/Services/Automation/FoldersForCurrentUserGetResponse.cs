/*
 * Pairs a list of FolderDto records with a HasNext paging flag.
 */
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Services.Query.Services.Automation;

public record FoldersForCurrentUserGetResponse(
    bool HasNext,
    IList<FolderDto> Folders
);

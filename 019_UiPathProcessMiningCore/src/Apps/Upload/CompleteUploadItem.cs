/*
 * Record that names an upload and its filename along with its finished parts, each holding a block
 * id and ETag.
 */
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Apps.Upload;

public record CompleteUploadItem(string UploadId, string Filename, IReadOnlyCollection<UploadCompletePart> Parts);

/*
 * Record that pairs a filename and upload id with that upload's parts, each a block id with a URI.
 */
using System.Collections.Generic;

namespace UiPath.ProcessMining.Core.Apps.Upload;

public record StartUploadItemResponse(string Filename, string UploadId, IReadOnlyCollection<UploadPart> Parts);

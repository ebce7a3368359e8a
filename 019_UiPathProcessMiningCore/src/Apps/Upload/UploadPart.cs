/*
 * Record that pairs a block id with a URI; StartUploadItemResponse returns a collection of these.
 */
using System;

namespace UiPath.ProcessMining.Core.Apps.Upload;

public record UploadPart(string BlockId, Uri Uri);

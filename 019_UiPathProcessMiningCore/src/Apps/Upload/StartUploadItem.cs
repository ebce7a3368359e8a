/*
 * Record that describes a file to start uploading: its name, its size as a long, and an optional
 * input table that defaults to null.
 */
namespace UiPath.ProcessMining.Core.Apps.Upload;

public record StartUploadItem(string Filename, long Size, string? InputTable = null);

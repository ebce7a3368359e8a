/*
 * Contract for unpacking zip or tar streams into directories, packing directories as zip in memory
 * or as tar into a given stream, and converting a zip stream to tar.
 */
namespace UiPath.ProcessMining.Core.Services.DbtApp;

public interface IArchiveManager
{
    Task ExtractZipToDirectory(Stream stream, string destinationDirectory, CancellationToken cancellationToken);
    Task ExtractTarToDirectory(Stream stream, string destinationDirectory, CancellationToken cancellationToken);
    Task<Stream> ZipDirectoryInMemory(string directory, CancellationToken cancellationToken);
    Task<Stream> ExtractZipToTarAsync(Stream stream, CancellationToken cancellationToken);
    Task CreateTarArchiveFromDirectory(string directory, Stream stream, CancellationToken cancellationToken);
}

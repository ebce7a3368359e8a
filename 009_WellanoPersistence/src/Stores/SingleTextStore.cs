/*
 * Reads and writes the text of one file whose path is fixed at construction, using the text and
 * binary base classes for encoding and chunked IO. Get-or-create either creates the file with the
 * given text or opens the existing one, then reads the whole file back as the result.
 */
using Wellano.Logging;

namespace Wellano.Persistence.Stores;

public class SingleTextStore : TextStore, ITextStore
{
    private readonly string singlePath;

    protected SingleTextStore(in ILog logger, in string singlePath)
        : base(in logger)
    {
        this.singlePath = singlePath;
    }

    protected override string LogSource => "SingleTextStore";

    public bool Exists()
    {
        return File.Exists(this.singlePath);
    }

    public Task PutAllTextAsync(FileMode fileMode, string text, CancellationToken cancellationToken)
    {
        var path = this.singlePath;
        return PutAllTextToPathAsync(in path, in fileMode, in text, in cancellationToken);
    }

    public async Task<string> GetOrCreateAllTextAsync(string text, CancellationToken cancellationToken)
    {
        var path = this.singlePath;
        FileStream result;
        var created = false;
        try
        {
            // FileMode.CreateNew throws an IOException when the file already exists, which sends
            // control to the open-existing branch below.
            result = File.Open(path, FileMode.CreateNew, FileAccess.ReadWrite);
            created = true;
            try
            {
                await PutAllTextToStreamAsync(result, text, cancellationToken);
                // Writing leaves the position at the end, so rewinding lets the read below return
                // the text just written.
                result.Seek(0, SeekOrigin.Begin);
            }
            catch
            {
                await result.DisposeAsync();
                // Deleting the half-written file lets a later call create it again instead of
                // reading a partial file.
                File.Delete(path);
                throw;
            }
        }
        catch (IOException) when (!created)
        {
            // An IOException from creating the file falls back to opening the existing
            // file.
            result = File.Open(path, FileMode.Open, FileAccess.ReadWrite);
        }

        await using (result)
        {
            return await GetAllTextAsync(BinaryRetriever.GetChunksFromStreamAsync(result, cancellationToken));
        }
    }

    public Task<string> GetAllTextAsync(CancellationToken cancellationToken)
    {
        return GetAllTextAsync(GetChunksFromPathAsync(this.singlePath, cancellationToken));
    }

    public Task<string> TryGetAllTextAsync(CancellationToken cancellationToken)
    {
        return GetAllTextAsync(TryGetChunksFromPathAsync( this.singlePath, cancellationToken));
    }

    public IEnumerable<Task<ArraySegment<byte>>> GetChunksAsync(CancellationToken cancellationToken)
    {
        return GetChunksFromPathAsync(this.singlePath, cancellationToken);
    }
}

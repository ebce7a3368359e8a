/*
 * Loads a ProductLicense from a JSON file. It reads the primary path and falls back to a second
 * path when the first file does not exist. Writing and get-or-create throw NotSupportedException.
 */
using Wellano.Json;
using Wellano.Licensing;

namespace Wellano.Persistence.Stores;

public class LicenseStore : IStore<ProductLicense>
{
    private readonly string path;
    private readonly string fallback;

    public LicenseStore(string path, string fallback)
    {
        this.path = path;
        this.fallback = fallback;
    }

    public Task PutAsync(FileMode fileMode, ProductLicense instance, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }

    public async Task GetAsync(ProductLicense instance, CancellationToken cancellationToken)
    {
        FileStream stream;
        try
        {
            stream = File.OpenRead(this.path);
        }
        catch (FileNotFoundException)
        {
            stream = File.OpenRead(this.fallback);
        }
        // read and parse
        await using (stream)
        {
            var reader = new JsonReader(new StreamReader(stream));
            instance.ReadJson(reader);
        }
    }

    public async Task<bool> TryGetAsync(ProductLicense instance, CancellationToken cancellationToken)
    {
        try
        {
            await GetAsync(instance, cancellationToken);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public Task GetOrCreateAsync(ProductLicense instance, CancellationToken cancellationToken)
    {
        throw new NotSupportedException();
    }
}

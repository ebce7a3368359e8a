using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;

namespace Wellano.Persistence.Tests;

public class StoreTests
{
    sealed class Mappings(string config, string logs) : ExtractionPathMappingsBase(config, logs);

    [Fact]
    public async Task NamedJsonStoreWritesListsAndReadsBackDefinitions()
    {
        using var dir = new TempDir();
        var store = new Mappings(dir.Path, dir.Path).NewExtractionStore(new NullLogger());
        foreach (var name in new[] { "a", "b" })
        {
            var e = new Extraction { Type = name == "a" ? ExtractionType.Cube : ExtractionType.Table, Source = ValidPath.FromRawName("src-" + name) };
            Directory.CreateDirectory(Path.Combine(dir.Path, "extractions", name));
            await store.PutAsync(ValidPath.FromRawName(name), FileMode.CreateNew, e, default);
        }

        Assert.Equal(["a", "b"], store.ListNames().Select(n => n.ItemName).Order());
        var read = new Extraction();
        await store.GetAsync(ValidPath.FromRawName("b"), read, default);
        Assert.Equal(ExtractionType.Table, read.Type);
        Assert.Equal("src-b", read.Source.ItemName);
        Assert.Contains("\"BWCube\"", await store.GetAllTextAsync(ValidPath.FromRawName("a"), default));
        await Assert.ThrowsAsync<IOException>(() => store.PutAsync(ValidPath.FromRawName("a"), FileMode.CreateNew, new Extraction(), default));
    }

    [Fact]
    public async Task SingleJsonStoreWritesAndReadsBackOneFile()
    {
        using var dir = new TempDir();
        var store = new SingleJsonStore<Permission>(new NullLogger(), Path.Combine(dir.Path, "permission.json"));
        Assert.False(await store.TryGetAsync(new Permission(), default));

        var p = new Permission { IsRestricted = true, Users = [new PermissionEntry("bob", Privilege.Write)] };
        await store.PutAsync(FileMode.Create, p, default);

        var read = new Permission();
        await store.GetAsync(read, default);
        Assert.True(read.IsRestricted);
        Assert.Equal(("bob", Privilege.Write), (read.Users.Single().Id, read.Users.Single().Privilege));
    }
}

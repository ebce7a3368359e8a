/*
 * Serves the ProductLicense passed to the constructor instead of reading stored data. GetAsync
 * copies that license's fields onto the caller's instance, and TryGetAsync reports success.
 * PutAsync and GetOrCreateAsync throw NotImplementedException.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Licensing;
using Wellano.Persistence.Stores;

namespace Tests.Core.Builder;

public class TestLicenseStore(ProductLicense license) : IStore<ProductLicense>
{
    public Task PutAsync(FileMode fileMode, ProductLicense instance, CancellationToken cancellationToken = new CancellationToken())
    {
        throw new NotImplementedException();
    }

    public Task GetAsync(ProductLicense instance, CancellationToken cancellationToken = new CancellationToken())
    {
        instance.Components = license.Components;
        instance.Product = license.Product;
        instance.Destinations = license.Destinations;
        instance.Extractions = license.Extractions;
        instance.Kind = license.Kind;
        instance.Licensee = license.Licensee;
        instance.Product = license.Product;
        instance.Server = license.Server;
        instance.Sources = license.Sources;
        instance.ExpirationDate = license.ExpirationDate;
        instance.SerialNumber = license.SerialNumber;
        instance.ClusterID = license.ClusterID;

        return Task.CompletedTask;
    }

    public Task<bool> TryGetAsync(ProductLicense instance, CancellationToken cancellationToken = new CancellationToken())
    {
        // Returns true without filling instance, so a caller using only TryGetAsync receives an
        // unpopulated license.
        return Task.FromResult(true);
    }

    public Task GetOrCreateAsync(ProductLicense instance, CancellationToken cancellationToken = new CancellationToken())
    {
        throw new NotImplementedException();
    }
}

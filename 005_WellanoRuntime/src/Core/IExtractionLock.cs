/*
 * Declares an asynchronously acquired extraction lock whose guard can be released explicitly or
 * disposed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Persistence.Core;

namespace Wellano.Runtime.Core;

public interface IExtractionGuard : IDisposable
{
    void Release();
}

public interface IExtractionLock
{
    Task<IExtractionGuard> AcquireAsync(CancellationToken cancellationToken);
}

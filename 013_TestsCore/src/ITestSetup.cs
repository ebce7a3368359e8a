/*
 * Contract for a disposable test host: runtime environment, async request handling, running server
 * task and Close.
 */
using System;
using System.Threading.Tasks;

using Wellano.Runtime;


namespace Tests.Core
{
    public interface ITestSetup : IDisposable
    {
        RuntimeEnvironment Environment { get; }
        Task<HttpResponse> GetResponseAsync(HttpRequest req);
        Task ServerTask { get; }
        void Close();
    }
}

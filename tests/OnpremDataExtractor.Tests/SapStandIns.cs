// Starts the SAP extraction server stand-in (stubs/XtractUniversal) on a free loopback port for the
// SAP tests; azurite must already run on 127.0.0.1:10000 (.ci/test starts it).
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace OnpremDataExtractor.Tests;

public sealed class SapStandIns : IDisposable
{
    private readonly Process _server;

    public Uri Url { get; }

    public SapStandIns()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(root.FullName, "stubs", "XtractUniversal"))) root = root.Parent!;
        var project = Path.Combine(root.FullName, "stubs", "XtractUniversal");
        // Any XtractUniversal.dll already under bin is reused. A build runs only when none exists,
        // and First then throws if the build produced none.
        var dll = Directory.GetFiles(Path.Combine(project, "bin"), "XtractUniversal.dll", SearchOption.AllDirectories).FirstOrDefault();
        if (dll == null)
        {
            Process.Start("dotnet", ["build", project, "-nologo", "-v", "q"])!.WaitForExit();
            dll = Directory.GetFiles(Path.Combine(project, "bin"), "XtractUniversal.dll", SearchOption.AllDirectories).First();
        }

        // Binding port 0 lets the system choose a free port, which is read back and released for
        // the server to use.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = new Uri($"http://127.0.0.1:{port}");
        _server = Process.Start(new ProcessStartInfo("dotnet", [dll, "--urls", Url.ToString()]))!;
        using var client = new HttpClient();
        for (var i = 0; ; i++)
        {
            try
            {
                // The server counts as ready once /v1/connections answers with success.
                if (client.GetAsync(new Uri(Url, "/v1/connections")).GetAwaiter().GetResult().IsSuccessStatusCode) break;
            }
            catch (HttpRequestException) when (i < 100)
            {
                Thread.Sleep(100);
            }
        }
    }

    public void Dispose()
    {
        // Kill ends the server process before the Process object is released.
        _server.Kill();
        _server.Dispose();
    }
}

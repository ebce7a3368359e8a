using System.ServiceProcess;

namespace Wellano.Common.Win;

/// <summary>
/// Controls the Windows service the server runs as (Windows only: the service control manager
/// stands nowhere else).
/// </summary>
public sealed class ValbetiaServiceController : IDisposable
{
    private static readonly TimeSpan timeout = TimeSpan.FromMinutes(1);
    private readonly ServiceController controller;

    public ValbetiaServiceController(in string serviceName) => controller = new ServiceController(serviceName);

    /// <summary>Stops the service if it runs, then starts it, waiting for each state.</summary>
    public void ValbetiaRestart()
    {
        if (controller.Status != ServiceControllerStatus.Stopped)
        {
            controller.Stop();
            controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
        }

        controller.Start();
        controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
    }

    public void Dispose() => controller.Dispose();
}

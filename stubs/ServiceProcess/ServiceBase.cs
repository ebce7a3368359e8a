// Stands in for System.ServiceProcess.ServiceBase (package System.ServiceProcess.ServiceController)
// on non-Windows builds, where there is no service control manager: Run starts the service and
// stops it when the process is asked to end.
using System.ComponentModel;

namespace System.ServiceProcess;

public class ServiceBase : Component
{
    public string ServiceName { get; set; } = string.Empty;

    protected virtual void OnStart(string[] args)
    {
    }

    protected virtual void OnStop()
    {
    }

    /// <summary>
    /// Blocks until the process gets SIGTERM or SIGINT, then stops the service.
    /// </summary>
    public static void Run(ServiceBase service)
    {
        using var stopped = new ManualResetEventSlim();
        using var sigterm = Runtime.InteropServices.PosixSignalRegistration.Create(Runtime.InteropServices.PosixSignal.SIGTERM, _ => stopped.Set());
        using var sigint = Runtime.InteropServices.PosixSignalRegistration.Create(Runtime.InteropServices.PosixSignal.SIGINT, _ => stopped.Set());
        service.OnStart(Environment.GetCommandLineArgs()[1..]);
        stopped.Wait();
        service.OnStop();
    }
}

/*
 * Runs AgentService as a console app when interactive, otherwise hands it to ServiceBase.Run.
 */
using OnpremDataExtractor;
using System.ServiceProcess;

public class Program
{
    public static void Main(string[] args)
    {
        var service = new AgentService();
        if (Environment.UserInteractive)
        {
            service.RunAsConsole(args);
        }
        else
        {
            ServiceBase.Run(service);
        }
    }
}

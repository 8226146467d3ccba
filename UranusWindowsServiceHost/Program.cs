using System.ServiceProcess;
namespace UranusWindowsServiceHost
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main()
        {
            ServiceBase[] servicesToRun;
            servicesToRun = new ServiceBase[]
            {
                new UranusService()
            };
            // Blocks until the service stops; works only when started by the Service Control
            // Manager.
            ServiceBase.Run(servicesToRun);
        }
    }
}

/*
 * Windows service that hosts UranusCore over basic HTTP on port 22962 and the BFSClientPIPE
 * singleton over net.tcp with SecurityMode.None on port 22963, opening both on start and closing
 * both on stop.
 */
using System.ServiceModel;
using System.ServiceProcess;
using Valronor.Uranus;

namespace UranusWindowsServiceHost
{
    public class UranusService : ServiceBase
    {
        private ServiceHost coreHost;
        private ServiceHost pipeHost;

        public UranusService()
        {
            ServiceName = "UranusService";
        }

        protected override void OnStart(string[] args)
        {
            coreHost = new ServiceHost(typeof(UranusCore));
            coreHost.AddServiceEndpoint(typeof(IUranusCore), new BasicHttpBinding(), "http://localhost:22962/Uranus/UranusCore");
            // Hosting an existing object works because BFSClientPIPE is marked
            // InstanceContextMode.Single, so UranusCore and BFSGUI reach the same instance.
            pipeHost = new ServiceHost(BFSClientPIPE.Instance);
            pipeHost.AddServiceEndpoint(typeof(IBFSClientPIPE), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:22963/BFSClientPIPE");
            coreHost.Open();
            pipeHost.Open();
        }

        protected override void OnStop()
        {
            coreHost.Close();
            pipeHost.Close();
        }
    }
}

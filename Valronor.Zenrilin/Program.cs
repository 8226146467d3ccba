using System;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using AlmeRa;

namespace Valronor.Zenrilin
{
    class Program
    {
        /// <summary>
        /// Hosts the core API and the auth API, loads the enrolled templates, then tells the
        /// workstations where the core is every few seconds until the process is stopped.
        /// </summary>
        static void Main(string[] args)
        {
            string hostname = RegistryEndpointOperations.GetZenrilinConnectionInformation().Hostname;
            BasicHttpBinding binding = new BasicHttpBinding() { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };

            ServiceHost coreHost = new ServiceHost(typeof(ZenrilinCoreAPI));
            coreHost.AddServiceEndpoint(typeof(IZenrilinCoreAPI), binding, String.Format("http://{0}:22960/Zenrilin/ZenrilinCoreAPI", hostname));
            ServiceHost authHost = new ServiceHost(typeof(Valronor.Zenrilin.Auth.ZenrilinAuthAPI));
            authHost.AddServiceEndpoint(typeof(Valronor.Zenrilin.Auth.IZenrilinAuthAPI), binding, "http://localhost:22961/ZenrilinAuth/zeusauthapi");
            coreHost.Open();
            authHost.Open();

            ZenrilinMatching.LoadTemplatesToMemory();
            Console.WriteLine("Zenrilin is running.");

            while (true)
            {
                UPDSender.Send(22964, "6D3CB68B-EF80-4C65-A17C-AC66FFC34913");
                Thread.Sleep(5000);
            }
        }
    }
}

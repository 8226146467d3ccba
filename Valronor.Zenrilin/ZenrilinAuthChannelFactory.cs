/*
 * Builds a WCF client for the authentication service, choosing its address and binding from one
 * IsSSL flag read from the stored connection information. True gives an https address on the
 * machine's DNS hostname and a transport-secured WSHttpBinding; false gives an http address on
 * localhost and a BasicHttpBinding. Both bindings carry identical size limits, reader quotas and
 * timeouts, so a change to one usually belongs in the other too. Nothing is cached, and every call
 * builds a new client.
 */
using System;
using System.ServiceModel;
using Valronor.Zenrilin.ZenrilinAuthServiceReference;
using System.Net;

namespace Valronor.Zenrilin
{
    public class ZenrilinAuthChannelFactory
    {

        /// <summary>
        /// TLS on the HTTP transport protects the channel, and neither the transport nor the
        /// message settings ask the client for credentials. The receive limit and array quota are
        /// 1048576 bytes (1 MiB), and TimeSpan(0,2,0) reads as hours, minutes and seconds, which
        /// gives 2 minutes to close, 30 to receive and 10 to send.
        /// </summary>
        private static System.ServiceModel.WSHttpBinding CreateSecureBinding()
        {
            return new System.ServiceModel.WSHttpBinding()
            {
                Security =
				{
					Mode = System.ServiceModel.SecurityMode.Transport, //We are relying on the TLS over HTTP
					Message =
					{
						ClientCredentialType = System.ServiceModel.MessageCredentialType.None,
						NegotiateServiceCredential = true
					},
					Transport =
					{
						ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None
					}
				},
                MaxReceivedMessageSize = 1048576,
                CloseTimeout = new TimeSpan(0,2,0),
                ReceiveTimeout = new TimeSpan(0,30,0),
                SendTimeout = new TimeSpan(0,10,0),
                ReaderQuotas = 
                {
                    MaxArrayLength = 1048576,
                    MaxDepth = 32,
                    MaxStringContentLength = 8192,
                    MaxBytesPerRead = 4096,
                    MaxNameTableCharCount = 16384
                }
            };
        }

        private static System.ServiceModel.BasicHttpBinding CreateBasicBinding()
        {
            System.ServiceModel.BasicHttpBinding basicHttpBinding = new System.ServiceModel.BasicHttpBinding();
            basicHttpBinding.MaxReceivedMessageSize = 1048576;
            basicHttpBinding.CloseTimeout = new TimeSpan(0, 2, 0);
            basicHttpBinding.ReceiveTimeout = new TimeSpan(0,30,0);
            basicHttpBinding.SendTimeout = new TimeSpan(0,10,0);
            basicHttpBinding.ReaderQuotas.MaxArrayLength = 1048576;
            basicHttpBinding.ReaderQuotas.MaxDepth =32;
            basicHttpBinding.ReaderQuotas.MaxStringContentLength = 8192;
            basicHttpBinding.ReaderQuotas.MaxBytesPerRead = 4096;
            basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = 16384;

            return basicHttpBinding;
        }

        /// <summary>
        /// The same isSecure value picks both the address and the binding, which keeps an https
        /// address paired with the transport-secured binding and an http address with the basic
        /// one.
        /// </summary>
        private static ZenrilinAuthAPIClient CreateZenrilinAuthInstance(bool isSecure = false)
        {
            EndpointAddress address = new EndpointAddress(GetZenrilinAuthAddress(isSecure));
            ZenrilinAuthAPIClient myZenrilinAuthClient = null;

            if (isSecure)
            {
                myZenrilinAuthClient = new ZenrilinAuthAPIClient(CreateSecureBinding(), address);
            }
            else
            {
                myZenrilinAuthClient = new ZenrilinAuthAPIClient(CreateBasicBinding(), address);
            }
            try
            {
                return myZenrilinAuthClient;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Falls back to localhost if the DNS lookup throws, so the secure address is still well
        /// formed.
        /// </summary>
        private static String GetHostname()
        {
            try
            {
                return Dns.GetHostName();
            }
            catch (Exception)
            {
                return "localhost";
            }
        }

        private static String GetZenrilinAuthAddress(bool isSecure = false)
        {
            String hostname = "localhost";
            if (isSecure)
            {
                hostname = GetHostname();
            }
            return String.Format("{0}://{1}:{2}/ZenrilinAuth/zeusauthapi", ((isSecure) ? "https" : "http"), hostname, "22961");
        }

        public static ZenrilinAuthAPIClient GetZenrilinAuthInstance()
        {
            AlmeRa.ZenrilinConnectionInformation zenrilinConInfo = AlmeRa.RegistryEndpointOperations.GetZenrilinConnectionInformation();
            return CreateZenrilinAuthInstance(zenrilinConInfo.IsSSL);
        }
    }
}

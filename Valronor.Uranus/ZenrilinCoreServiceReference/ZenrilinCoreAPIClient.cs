using Valronor.Zenrilin;

namespace Valronor.Uranus.ZenrilinCoreServiceReference {
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ZenrilinCoreAPIClient : System.ServiceModel.ClientBase<Valronor.Zenrilin.IZenrilinCoreAPI>, Valronor.Zenrilin.IZenrilinCoreAPI
    {
        public ZenrilinCoreAPIClient()
        {
        }

        public ZenrilinCoreAPIClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public ZenrilinCoreAPIClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public ZenrilinCoreAPIClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public ZenrilinCoreAPIClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public AlmeRa.ClientConfiguration LoadConfiguration()
        {
            return base.Channel.LoadConfiguration();
        }

        public ServerConfiguration LoadServerConfiguration()
        {
            return base.Channel.LoadServerConfiguration();
        }

        public AlmeRa.JALVIBEXResponse SetConfiguration(string sessionKey, AlmeRa.ClientConfiguration clientConfiguration, ServerConfiguration serverConfiguration)
        {
            return base.Channel.SetConfiguration(sessionKey, clientConfiguration, serverConfiguration);
        }

        public AlmeRa.ZenrilinAuthResponse CreateSessionLocally(string personID, string password)
        {
            return base.Channel.CreateSessionLocally(personID, password);
        }

        public AlmeRa.ZenrilinAuthResponse Authenticate(AlmeRa.ZenrilinAuthRequest zenrilinRequest)
        {
            return base.Channel.Authenticate(zenrilinRequest);
        }

        public AlmeRa.JALVIBEXResponseBase EndSession(string sessionKey)
        {
            return base.Channel.EndSession(sessionKey);
        }

        public AlmeRa.JALVIBEXResponse CanPerformEnroll(AlmeRa.ZenrilinPrivilegedRequest zenrilinRequest)
        {
            return base.Channel.CanPerformEnroll(zenrilinRequest);
        }

        public AlmeRa.JALVIBEXResponse EnrollPerson(AlmeRa.ZenrilinPrivilegedRequest zenrilinRequest)
        {
            return base.Channel.EnrollPerson(zenrilinRequest);
        }

        public AlmeRa.JALVIBEXResponse Search(AlmeRa.ZenrilinSearchRequest zenrilinRequest)
        {
            return base.Channel.Search(zenrilinRequest);
        }

        public AlmeRa.JALVIBEXResponse DeletePerson(AlmeRa.ZenrilinPrivilegedRequest zenrilinRequest)
        {
            return base.Channel.DeletePerson(zenrilinRequest);
        }

        public AlmeRa.JALVIBEXResponse UserExists(string personID)
        {
            return base.Channel.UserExists(personID);
        }

        public LicensingStatus GetLicensingStatus()
        {
            return base.Channel.GetLicensingStatus();
        }

        public AlmeRa.JALVIBEXInfoResponse GetAllRegisteredUsers(int startIndex, int length)
        {
            return base.Channel.GetAllRegisteredUsers(startIndex, length);
        }

        public bool IsAlive()
        {
            return base.Channel.IsAlive();
        }
    }
}

using AlmeRa;

namespace Zenrilin.AdminTool.UranusCoreServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UranusCoreServiceReference.UranusCore")]
    public interface UranusCore {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UranusCore/CreateSession", ReplyAction="http://tempuri.org/UranusCore/CreateSessionResponse")]
        JALVIBEXAuthResponse CreateSession(AuthRequestInfo authRequestInfo);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UranusCore/CreateSession", ReplyAction="http://tempuri.org/UranusCore/CreateSessionResponse")]
        System.IAsyncResult BeginCreateSession(AuthRequestInfo authRequestInfo, System.AsyncCallback callback, object asyncState);
        
        JALVIBEXAuthResponse EndCreateSession(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UranusCore/EndSession", ReplyAction="http://tempuri.org/UranusCore/EndSessionResponse")]
        JALVIBEXResponseBase EndSession(string sessionKey);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UranusCore/EndSession", ReplyAction="http://tempuri.org/UranusCore/EndSessionResponse")]
        System.IAsyncResult BeginEndSession(string sessionKey, System.AsyncCallback callback, object asyncState);
        
        JALVIBEXResponseBase EndEndSession(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UranusCore/RegisterPerson", ReplyAction="http://tempuri.org/UranusCore/RegisterPersonResponse")]
        JALVIBEXResponse RegisterPerson(string sessionKey, string personID);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UranusCore/RegisterPerson", ReplyAction="http://tempuri.org/UranusCore/RegisterPersonResponse")]
        System.IAsyncResult BeginRegisterPerson(string sessionKey, string personID, System.AsyncCallback callback, object asyncState);
        
        JALVIBEXResponse EndRegisterPerson(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UranusCore/UnregisterPerson", ReplyAction="http://tempuri.org/UranusCore/UnregisterPersonResponse")]
        JALVIBEXResponse UnregisterPerson(string sessionKey, string personID);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UranusCore/UnregisterPerson", ReplyAction="http://tempuri.org/UranusCore/UnregisterPersonResponse")]
        System.IAsyncResult BeginUnregisterPerson(string sessionKey, string personID, System.AsyncCallback callback, object asyncState);
        
        JALVIBEXResponse EndUnregisterPerson(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UranusCore/Search", ReplyAction="http://tempuri.org/UranusCore/SearchResponse")]
        JALVIBEXResponse Search();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UranusCore/Search", ReplyAction="http://tempuri.org/UranusCore/SearchResponse")]
        System.IAsyncResult BeginSearch(System.AsyncCallback callback, object asyncState);
        
        JALVIBEXResponse EndSearch(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UranusCore/SearchEx", ReplyAction="http://tempuri.org/UranusCore/SearchExResponse")]
        JALVIBEXResponse SearchEx(string appToken, string personID, bool showGUI, int timeout);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UranusCore/SearchEx", ReplyAction="http://tempuri.org/UranusCore/SearchExResponse")]
        System.IAsyncResult BeginSearchEx(string appToken, string personID, bool showGUI, int timeout, System.AsyncCallback callback, object asyncState);
        
        JALVIBEXResponse EndSearchEx(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UranusCore/CancelSearch", ReplyAction="http://tempuri.org/UranusCore/CancelSearchResponse")]
        JALVIBEXResponse CancelSearch(string appToken);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UranusCore/CancelSearch", ReplyAction="http://tempuri.org/UranusCore/CancelSearchResponse")]
        System.IAsyncResult BeginCancelSearch(string appToken, System.AsyncCallback callback, object asyncState);
        
        JALVIBEXResponse EndCancelSearch(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UranusCore/GetRegisteredPersons", ReplyAction="http://tempuri.org/UranusCore/GetRegisteredPersonsResponse")]
        JALVIBEXInfoResponse GetRegisteredPersons(int startIndex, int numberOfPersons);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/UranusCore/GetRegisteredPersons", ReplyAction="http://tempuri.org/UranusCore/GetRegisteredPersonsResponse")]
        System.IAsyncResult BeginGetRegisteredPersons(int startIndex, int numberOfPersons, System.AsyncCallback callback, object asyncState);
        
        JALVIBEXInfoResponse EndGetRegisteredPersons(System.IAsyncResult result);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CreateSessionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public CreateSessionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public JALVIBEXAuthResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((JALVIBEXAuthResponse)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EndSessionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public EndSessionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public JALVIBEXResponseBase Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((JALVIBEXResponseBase)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RegisterPersonCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public RegisterPersonCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public JALVIBEXResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((JALVIBEXResponse)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class UnregisterPersonCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public UnregisterPersonCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public JALVIBEXResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((JALVIBEXResponse)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SearchCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SearchCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public JALVIBEXResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((JALVIBEXResponse)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SearchExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SearchExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public JALVIBEXResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((JALVIBEXResponse)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CancelSearchCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public CancelSearchCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public JALVIBEXResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((JALVIBEXResponse)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetRegisteredPersonsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetRegisteredPersonsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public JALVIBEXInfoResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((JALVIBEXInfoResponse)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class UranusCoreClient : System.ServiceModel.ClientBase<UranusCore>, UranusCore {
        
        private BeginOperationDelegate onBeginCreateSessionDelegate;
        
        private EndOperationDelegate onEndCreateSessionDelegate;
        
        private System.Threading.SendOrPostCallback onCreateSessionCompletedDelegate;
        
        private BeginOperationDelegate onBeginEndSessionDelegate;
        
        private EndOperationDelegate onEndEndSessionDelegate;
        
        private System.Threading.SendOrPostCallback onEndSessionCompletedDelegate;
        
        private BeginOperationDelegate onBeginRegisterPersonDelegate;
        
        private EndOperationDelegate onEndRegisterPersonDelegate;
        
        private System.Threading.SendOrPostCallback onRegisterPersonCompletedDelegate;
        
        private BeginOperationDelegate onBeginUnregisterPersonDelegate;
        
        private EndOperationDelegate onEndUnregisterPersonDelegate;
        
        private System.Threading.SendOrPostCallback onUnregisterPersonCompletedDelegate;
        
        private BeginOperationDelegate onBeginSearchDelegate;
        
        private EndOperationDelegate onEndSearchDelegate;
        
        private System.Threading.SendOrPostCallback onSearchCompletedDelegate;
        
        private BeginOperationDelegate onBeginSearchExDelegate;
        
        private EndOperationDelegate onEndSearchExDelegate;
        
        private System.Threading.SendOrPostCallback onSearchExCompletedDelegate;
        
        private BeginOperationDelegate onBeginCancelSearchDelegate;
        
        private EndOperationDelegate onEndCancelSearchDelegate;
        
        private System.Threading.SendOrPostCallback onCancelSearchCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetRegisteredPersonsDelegate;
        
        private EndOperationDelegate onEndGetRegisteredPersonsDelegate;
        
        private System.Threading.SendOrPostCallback onGetRegisteredPersonsCompletedDelegate;
        
        public event System.EventHandler<CreateSessionCompletedEventArgs> CreateSessionCompleted;
        
        public event System.EventHandler<EndSessionCompletedEventArgs> EndSessionCompleted;
        
        public event System.EventHandler<RegisterPersonCompletedEventArgs> RegisterPersonCompleted;
        
        public event System.EventHandler<UnregisterPersonCompletedEventArgs> UnregisterPersonCompleted;
        
        public event System.EventHandler<SearchCompletedEventArgs> SearchCompleted;
        
        public event System.EventHandler<SearchExCompletedEventArgs> SearchExCompleted;
        
        public event System.EventHandler<CancelSearchCompletedEventArgs> CancelSearchCompleted;
        
        public event System.EventHandler<GetRegisteredPersonsCompletedEventArgs> GetRegisteredPersonsCompleted;

        public UranusCoreClient() {
        }

        public UranusCoreClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public UranusCoreClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public UranusCoreClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public UranusCoreClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public JALVIBEXAuthResponse CreateSession(AuthRequestInfo authRequestInfo) {
            return base.Channel.CreateSession(authRequestInfo);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCreateSession(AuthRequestInfo authRequestInfo, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCreateSession(authRequestInfo, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public JALVIBEXAuthResponse EndCreateSession(System.IAsyncResult result) {
            return base.Channel.EndCreateSession(result);
        }

        private System.IAsyncResult OnBeginCreateSession(object[] inValues, System.AsyncCallback callback, object asyncState) {
            AuthRequestInfo authRequestInfo = ((AuthRequestInfo)(inValues[0]));
            return this.BeginCreateSession(authRequestInfo, callback, asyncState);
        }

        private object[] OnEndCreateSession(System.IAsyncResult result) {
            JALVIBEXAuthResponse retVal = this.EndCreateSession(result);
            return new object[] {
                    retVal};
        }

        private void OnCreateSessionCompleted(object state) {
            if ((this.CreateSessionCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CreateSessionCompleted(this, new CreateSessionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void CreateSessionAsync(AuthRequestInfo authRequestInfo) {
            this.CreateSessionAsync(authRequestInfo, null);
        }

        public void CreateSessionAsync(AuthRequestInfo authRequestInfo, object userState) {
            if ((this.onBeginCreateSessionDelegate == null)) {
                this.onBeginCreateSessionDelegate = new BeginOperationDelegate(this.OnBeginCreateSession);
            }
            if ((this.onEndCreateSessionDelegate == null)) {
                this.onEndCreateSessionDelegate = new EndOperationDelegate(this.OnEndCreateSession);
            }
            if ((this.onCreateSessionCompletedDelegate == null)) {
                this.onCreateSessionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreateSessionCompleted);
            }
            base.InvokeAsync(this.onBeginCreateSessionDelegate, new object[] {
                        authRequestInfo}, this.onEndCreateSessionDelegate, this.onCreateSessionCompletedDelegate, userState);
        }

        public JALVIBEXResponseBase EndSession(string sessionKey) {
            return base.Channel.EndSession(sessionKey);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginEndSession(string sessionKey, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginEndSession(sessionKey, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public JALVIBEXResponseBase EndEndSession(System.IAsyncResult result) {
            return base.Channel.EndEndSession(result);
        }

        private System.IAsyncResult OnBeginEndSession(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string sessionKey = ((string)(inValues[0]));
            return this.BeginEndSession(sessionKey, callback, asyncState);
        }

        private object[] OnEndEndSession(System.IAsyncResult result) {
            JALVIBEXResponseBase retVal = this.EndEndSession(result);
            return new object[] {
                    retVal};
        }

        private void OnEndSessionCompleted(object state) {
            if ((this.EndSessionCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.EndSessionCompleted(this, new EndSessionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void EndSessionAsync(string sessionKey) {
            this.EndSessionAsync(sessionKey, null);
        }

        public void EndSessionAsync(string sessionKey, object userState) {
            if ((this.onBeginEndSessionDelegate == null)) {
                this.onBeginEndSessionDelegate = new BeginOperationDelegate(this.OnBeginEndSession);
            }
            if ((this.onEndEndSessionDelegate == null)) {
                this.onEndEndSessionDelegate = new EndOperationDelegate(this.OnEndEndSession);
            }
            if ((this.onEndSessionCompletedDelegate == null)) {
                this.onEndSessionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnEndSessionCompleted);
            }
            base.InvokeAsync(this.onBeginEndSessionDelegate, new object[] {
                        sessionKey}, this.onEndEndSessionDelegate, this.onEndSessionCompletedDelegate, userState);
        }

        public JALVIBEXResponse RegisterPerson(string sessionKey, string personID) {
            return base.Channel.RegisterPerson(sessionKey, personID);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRegisterPerson(string sessionKey, string personID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterPerson(sessionKey, personID, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public JALVIBEXResponse EndRegisterPerson(System.IAsyncResult result) {
            return base.Channel.EndRegisterPerson(result);
        }

        private System.IAsyncResult OnBeginRegisterPerson(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string sessionKey = ((string)(inValues[0]));
            string personID = ((string)(inValues[1]));
            return this.BeginRegisterPerson(sessionKey, personID, callback, asyncState);
        }

        private object[] OnEndRegisterPerson(System.IAsyncResult result) {
            JALVIBEXResponse retVal = this.EndRegisterPerson(result);
            return new object[] {
                    retVal};
        }

        private void OnRegisterPersonCompleted(object state) {
            if ((this.RegisterPersonCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.RegisterPersonCompleted(this, new RegisterPersonCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void RegisterPersonAsync(string sessionKey, string personID) {
            this.RegisterPersonAsync(sessionKey, personID, null);
        }

        public void RegisterPersonAsync(string sessionKey, string personID, object userState) {
            if ((this.onBeginRegisterPersonDelegate == null)) {
                this.onBeginRegisterPersonDelegate = new BeginOperationDelegate(this.OnBeginRegisterPerson);
            }
            if ((this.onEndRegisterPersonDelegate == null)) {
                this.onEndRegisterPersonDelegate = new EndOperationDelegate(this.OnEndRegisterPerson);
            }
            if ((this.onRegisterPersonCompletedDelegate == null)) {
                this.onRegisterPersonCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterPersonCompleted);
            }
            base.InvokeAsync(this.onBeginRegisterPersonDelegate, new object[] {
                        sessionKey,
                        personID}, this.onEndRegisterPersonDelegate, this.onRegisterPersonCompletedDelegate, userState);
        }

        public JALVIBEXResponse UnregisterPerson(string sessionKey, string personID) {
            return base.Channel.UnregisterPerson(sessionKey, personID);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginUnregisterPerson(string sessionKey, string personID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUnregisterPerson(sessionKey, personID, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public JALVIBEXResponse EndUnregisterPerson(System.IAsyncResult result) {
            return base.Channel.EndUnregisterPerson(result);
        }

        private System.IAsyncResult OnBeginUnregisterPerson(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string sessionKey = ((string)(inValues[0]));
            string personID = ((string)(inValues[1]));
            return this.BeginUnregisterPerson(sessionKey, personID, callback, asyncState);
        }

        private object[] OnEndUnregisterPerson(System.IAsyncResult result) {
            JALVIBEXResponse retVal = this.EndUnregisterPerson(result);
            return new object[] {
                    retVal};
        }

        private void OnUnregisterPersonCompleted(object state) {
            if ((this.UnregisterPersonCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UnregisterPersonCompleted(this, new UnregisterPersonCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void UnregisterPersonAsync(string sessionKey, string personID) {
            this.UnregisterPersonAsync(sessionKey, personID, null);
        }

        public void UnregisterPersonAsync(string sessionKey, string personID, object userState) {
            if ((this.onBeginUnregisterPersonDelegate == null)) {
                this.onBeginUnregisterPersonDelegate = new BeginOperationDelegate(this.OnBeginUnregisterPerson);
            }
            if ((this.onEndUnregisterPersonDelegate == null)) {
                this.onEndUnregisterPersonDelegate = new EndOperationDelegate(this.OnEndUnregisterPerson);
            }
            if ((this.onUnregisterPersonCompletedDelegate == null)) {
                this.onUnregisterPersonCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUnregisterPersonCompleted);
            }
            base.InvokeAsync(this.onBeginUnregisterPersonDelegate, new object[] {
                        sessionKey,
                        personID}, this.onEndUnregisterPersonDelegate, this.onUnregisterPersonCompletedDelegate, userState);
        }

        public JALVIBEXResponse Search() {
            return base.Channel.Search();
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSearch(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearch(callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public JALVIBEXResponse EndSearch(System.IAsyncResult result) {
            return base.Channel.EndSearch(result);
        }

        private System.IAsyncResult OnBeginSearch(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginSearch(callback, asyncState);
        }

        private object[] OnEndSearch(System.IAsyncResult result) {
            JALVIBEXResponse retVal = this.EndSearch(result);
            return new object[] {
                    retVal};
        }

        private void OnSearchCompleted(object state) {
            if ((this.SearchCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SearchCompleted(this, new SearchCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void SearchAsync() {
            this.SearchAsync(null);
        }

        public void SearchAsync(object userState) {
            if ((this.onBeginSearchDelegate == null)) {
                this.onBeginSearchDelegate = new BeginOperationDelegate(this.OnBeginSearch);
            }
            if ((this.onEndSearchDelegate == null)) {
                this.onEndSearchDelegate = new EndOperationDelegate(this.OnEndSearch);
            }
            if ((this.onSearchCompletedDelegate == null)) {
                this.onSearchCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSearchCompleted);
            }
            base.InvokeAsync(this.onBeginSearchDelegate, null, this.onEndSearchDelegate, this.onSearchCompletedDelegate, userState);
        }

        public JALVIBEXResponse SearchEx(string appToken, string personID, bool showGUI, int timeout) {
            return base.Channel.SearchEx(appToken, personID, showGUI, timeout);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSearchEx(string appToken, string personID, bool showGUI, int timeout, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchEx(appToken, personID, showGUI, timeout, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public JALVIBEXResponse EndSearchEx(System.IAsyncResult result) {
            return base.Channel.EndSearchEx(result);
        }

        private System.IAsyncResult OnBeginSearchEx(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appToken = ((string)(inValues[0]));
            string personID = ((string)(inValues[1]));
            bool showGUI = ((bool)(inValues[2]));
            int timeout = ((int)(inValues[3]));
            return this.BeginSearchEx(appToken, personID, showGUI, timeout, callback, asyncState);
        }

        private object[] OnEndSearchEx(System.IAsyncResult result) {
            JALVIBEXResponse retVal = this.EndSearchEx(result);
            return new object[] {
                    retVal};
        }

        private void OnSearchExCompleted(object state) {
            if ((this.SearchExCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SearchExCompleted(this, new SearchExCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void SearchExAsync(string appToken, string personID, bool showGUI, int timeout) {
            this.SearchExAsync(appToken, personID, showGUI, timeout, null);
        }

        public void SearchExAsync(string appToken, string personID, bool showGUI, int timeout, object userState) {
            if ((this.onBeginSearchExDelegate == null)) {
                this.onBeginSearchExDelegate = new BeginOperationDelegate(this.OnBeginSearchEx);
            }
            if ((this.onEndSearchExDelegate == null)) {
                this.onEndSearchExDelegate = new EndOperationDelegate(this.OnEndSearchEx);
            }
            if ((this.onSearchExCompletedDelegate == null)) {
                this.onSearchExCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSearchExCompleted);
            }
            base.InvokeAsync(this.onBeginSearchExDelegate, new object[] {
                        appToken,
                        personID,
                        showGUI,
                        timeout}, this.onEndSearchExDelegate, this.onSearchExCompletedDelegate, userState);
        }

        public JALVIBEXResponse CancelSearch(string appToken) {
            return base.Channel.CancelSearch(appToken);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCancelSearch(string appToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCancelSearch(appToken, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public JALVIBEXResponse EndCancelSearch(System.IAsyncResult result) {
            return base.Channel.EndCancelSearch(result);
        }

        private System.IAsyncResult OnBeginCancelSearch(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appToken = ((string)(inValues[0]));
            return this.BeginCancelSearch(appToken, callback, asyncState);
        }

        private object[] OnEndCancelSearch(System.IAsyncResult result) {
            JALVIBEXResponse retVal = this.EndCancelSearch(result);
            return new object[] {
                    retVal};
        }

        private void OnCancelSearchCompleted(object state) {
            if ((this.CancelSearchCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CancelSearchCompleted(this, new CancelSearchCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void CancelSearchAsync(string appToken) {
            this.CancelSearchAsync(appToken, null);
        }

        public void CancelSearchAsync(string appToken, object userState) {
            if ((this.onBeginCancelSearchDelegate == null)) {
                this.onBeginCancelSearchDelegate = new BeginOperationDelegate(this.OnBeginCancelSearch);
            }
            if ((this.onEndCancelSearchDelegate == null)) {
                this.onEndCancelSearchDelegate = new EndOperationDelegate(this.OnEndCancelSearch);
            }
            if ((this.onCancelSearchCompletedDelegate == null)) {
                this.onCancelSearchCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCancelSearchCompleted);
            }
            base.InvokeAsync(this.onBeginCancelSearchDelegate, new object[] {
                        appToken}, this.onEndCancelSearchDelegate, this.onCancelSearchCompletedDelegate, userState);
        }

        public JALVIBEXInfoResponse GetRegisteredPersons(int startIndex, int numberOfPersons) {
            return base.Channel.GetRegisteredPersons(startIndex, numberOfPersons);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetRegisteredPersons(int startIndex, int numberOfPersons, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetRegisteredPersons(startIndex, numberOfPersons, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public JALVIBEXInfoResponse EndGetRegisteredPersons(System.IAsyncResult result) {
            return base.Channel.EndGetRegisteredPersons(result);
        }
        
        private System.IAsyncResult OnBeginGetRegisteredPersons(object[] inValues, System.AsyncCallback callback, object asyncState) {
            int startIndex = ((int)(inValues[0]));
            int numberOfPersons = ((int)(inValues[1]));
            return this.BeginGetRegisteredPersons(startIndex, numberOfPersons, callback, asyncState);
        }
        
        private object[] OnEndGetRegisteredPersons(System.IAsyncResult result) {
            JALVIBEXInfoResponse retVal = this.EndGetRegisteredPersons(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetRegisteredPersonsCompleted(object state) {
            if ((this.GetRegisteredPersonsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetRegisteredPersonsCompleted(this, new GetRegisteredPersonsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void GetRegisteredPersonsAsync(int startIndex, int numberOfPersons) {
            this.GetRegisteredPersonsAsync(startIndex, numberOfPersons, null);
        }
        
        public void GetRegisteredPersonsAsync(int startIndex, int numberOfPersons, object userState) {
            if ((this.onBeginGetRegisteredPersonsDelegate == null)) {
                this.onBeginGetRegisteredPersonsDelegate = new BeginOperationDelegate(this.OnBeginGetRegisteredPersons);
            }
            if ((this.onEndGetRegisteredPersonsDelegate == null)) {
                this.onEndGetRegisteredPersonsDelegate = new EndOperationDelegate(this.OnEndGetRegisteredPersons);
            }
            if ((this.onGetRegisteredPersonsCompletedDelegate == null)) {
                this.onGetRegisteredPersonsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetRegisteredPersonsCompleted);
            }
            base.InvokeAsync(this.onBeginGetRegisteredPersonsDelegate, new object[] {
                        startIndex,
                        numberOfPersons}, this.onEndGetRegisteredPersonsDelegate, this.onGetRegisteredPersonsCompletedDelegate, userState);
        }
    }
}

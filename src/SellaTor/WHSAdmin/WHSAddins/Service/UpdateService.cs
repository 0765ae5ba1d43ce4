namespace SellaTor.WHSAdmin.WHSAddins.Service {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UpdateServiceSoap", Namespace="http://updates.example/")]
    public partial class UpdateService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback WHSAdminUpdateCheckOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public UpdateService() {
            this.Url = global::SellaTor.WHSAdmin.Properties.Settings.Default.HomeServerConsoleTab_WHSAdmin_WHSAddins_Service_UpdateService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event WHSAdminUpdateCheckCompletedEventHandler WHSAdminUpdateCheckCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://updates.example/WHSAdminUpdateCheck", RequestNamespace="http://updates.example/", ResponseNamespace="http://updates.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UpdateInfo WHSAdminUpdateCheck(string currentVersion, string[] certInfo) {
            object[] results = this.Invoke("WHSAdminUpdateCheck", new object[] {
                        currentVersion,
                        certInfo});
            return ((UpdateInfo)(results[0]));
        }
        
        /// <remarks/>
        public void WHSAdminUpdateCheckAsync(string currentVersion, string[] certInfo) {
            this.WHSAdminUpdateCheckAsync(currentVersion, certInfo, null);
        }
        
        /// <remarks/>
        public void WHSAdminUpdateCheckAsync(string currentVersion, string[] certInfo, object userState) {
            if ((this.WHSAdminUpdateCheckOperationCompleted == null)) {
                this.WHSAdminUpdateCheckOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWHSAdminUpdateCheckOperationCompleted);
            }
            this.InvokeAsync("WHSAdminUpdateCheck", new object[] {
                        currentVersion,
                        certInfo}, this.WHSAdminUpdateCheckOperationCompleted, userState);
        }
        
        private void OnWHSAdminUpdateCheckOperationCompleted(object arg) {
            if ((this.WHSAdminUpdateCheckCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WHSAdminUpdateCheckCompleted(this, new WHSAdminUpdateCheckCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1433")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://updates.example/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UpdateInfo {
        
        private System.Guid certIDField;
        
        private string infoURLField;
        
        private string versionField;
        
        /// <remarks/>
        public System.Guid certID {
            get {
                return this.certIDField;
            }
            set {
                this.certIDField = value;
            }
        }
        
        /// <remarks/>
        public string InfoURL {
            get {
                return this.infoURLField;
            }
            set {
                this.infoURLField = value;
            }
        }
        
        /// <remarks/>
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class WHSAdminUpdateCheckCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal WHSAdminUpdateCheckCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public UpdateInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((UpdateInfo)(this.results[0]));
            }
        }
    }
}

namespace SelroNix.Licensing.com.privalix {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LicensingSoap", Namespace="http://privalix.com/v1/")]
    public partial class Licensing : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback RequestFreewareLicenseOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public Licensing() {
            this.Url = global::SelroNix.Licensing.Properties.Settings.Default.Licensing_com_privalix_Licensing;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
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
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event RequestFreewareLicenseCompletedEventHandler RequestFreewareLicenseCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://privalix.com/v1/RequestFreewareLicense", RequestNamespace="http://privalix.com/v1/", ResponseNamespace="http://privalix.com/v1/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RequestFreewareLicense(string email, string product, string version) {
            object[] results = this.Invoke("RequestFreewareLicense", new object[] {
                        email,
                        product,
                        version});
            return ((string)(results[0]));
        }
        
        public void RequestFreewareLicenseAsync(string email, string product, string version) {
            this.RequestFreewareLicenseAsync(email, product, version, null);
        }
        
        public void RequestFreewareLicenseAsync(string email, string product, string version, object userState) {
            if ((this.RequestFreewareLicenseOperationCompleted == null)) {
                this.RequestFreewareLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestFreewareLicenseOperationCompleted);
            }
            this.InvokeAsync("RequestFreewareLicense", new object[] {
                        email,
                        product,
                        version}, this.RequestFreewareLicenseOperationCompleted, userState);
        }
        
        private void OnRequestFreewareLicenseOperationCompleted(object arg) {
            if ((this.RequestFreewareLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RequestFreewareLicenseCompleted(this, new RequestFreewareLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
    public delegate void RequestFreewareLicenseCompletedEventHandler(object sender, RequestFreewareLicenseCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RequestFreewareLicenseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;

        internal RequestFreewareLicenseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}

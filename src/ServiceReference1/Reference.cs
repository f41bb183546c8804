namespace EvneTix.ServiceReference1 {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CompositeType", Namespace="http://schemas.datacontract.org/2004/07/ApiModel")]
    [System.SerializableAttribute()]
    public partial class CompositeType : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool BoolValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StringValueField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BoolValue {
            get {
                return this.BoolValueField;
            }
            set {
                if ((this.BoolValueField.Equals(value) != true)) {
                    this.BoolValueField = value;
                    this.RaisePropertyChanged("BoolValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StringValue {
            get {
                return this.StringValueField;
            }
            set {
                if ((object.ReferenceEquals(this.StringValueField, value) != true)) {
                    this.StringValueField = value;
                    this.RaisePropertyChanged("StringValue");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IService1")]
    public interface IService1 {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/GetData", ReplyAction="http://tempuri.org/Service1/GetDataResponse")]
        string GetData(int value);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/GetData", ReplyAction="http://tempuri.org/Service1/GetDataResponse")]
        System.Threading.Tasks.Task<string> GetDataAsync(int value);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/GetDataUsingDataContract", ReplyAction="http://tempuri.org/Service1/GetDataUsingDataContractResponse")]
        EvneTix.ServiceReference1.CompositeType GetDataUsingDataContract(EvneTix.ServiceReference1.CompositeType composite);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/GetDataUsingDataContract", ReplyAction="http://tempuri.org/Service1/GetDataUsingDataContractResponse")]
        System.Threading.Tasks.Task<EvneTix.ServiceReference1.CompositeType> GetDataUsingDataContractAsync(EvneTix.ServiceReference1.CompositeType composite);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SMS", ReplyAction="http://tempuri.org/Service1/SMSResponse")]
        string SMS(string clientid, string mobile, string msg, string receivetime, string destmobile);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SMS", ReplyAction="http://tempuri.org/Service1/SMSResponse")]
        System.Threading.Tasks.Task<string> SMSAsync(string clientid, string mobile, string msg, string receivetime, string destmobile);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/GetGenJinInfo", ReplyAction="http://tempuri.org/Service1/GetGenJinInfoResponse")]
        EvneTix.ServiceReference1.GenJinInfo[] GetGenJinInfo();
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/GetGenJinInfo", ReplyAction="http://tempuri.org/Service1/GetGenJinInfoResponse")]
        System.Threading.Tasks.Task<EvneTix.ServiceReference1.GenJinInfo[]> GetGenJinInfoAsync();
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SendSMS", ReplyAction="http://tempuri.org/Service1/SendSMSResponse")]
        string SendSMS(string smsInfo, string mobile);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SendSMS", ReplyAction="http://tempuri.org/Service1/SendSMSResponse")]
        System.Threading.Tasks.Task<string> SendSMSAsync(string smsInfo, string mobile);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SendSMSS", ReplyAction="http://tempuri.org/Service1/SendSMSSResponse")]
        string SendSMSS(string smsInfo, string mobile, int emplID, string stage);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SendSMSS", ReplyAction="http://tempuri.org/Service1/SendSMSSResponse")]
        System.Threading.Tasks.Task<string> SendSMSSAsync(string smsInfo, string mobile, int emplID, string stage);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SendYZM", ReplyAction="http://tempuri.org/Service1/SendYZMResponse")]
        string SendYZM(string mobile, string yzm);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SendYZM", ReplyAction="http://tempuri.org/Service1/SendYZMResponse")]
        System.Threading.Tasks.Task<string> SendYZMAsync(string mobile, string yzm);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SendYzmApp", ReplyAction="http://tempuri.org/Service1/SendYzmAppResponse")]
        string SendYzmApp(string mobile, string yzm, string type);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Service1/SendYzmApp", ReplyAction="http://tempuri.org/Service1/SendYzmAppResponse")]
        System.Threading.Tasks.Task<string> SendYzmAppAsync(string mobile, string yzm, string type);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class Service1Client : System.ServiceModel.ClientBase<EvneTix.ServiceReference1.IService1>, EvneTix.ServiceReference1.IService1 {
        
        public Service1Client() {
        }
        
        public Service1Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public Service1Client(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Service1Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Service1Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetData(int value) {
            return base.Channel.GetData(value);
        }
        
        public System.Threading.Tasks.Task<string> GetDataAsync(int value) {
            return base.Channel.GetDataAsync(value);
        }
        
        public EvneTix.ServiceReference1.CompositeType GetDataUsingDataContract(EvneTix.ServiceReference1.CompositeType composite) {
            return base.Channel.GetDataUsingDataContract(composite);
        }
        
        public System.Threading.Tasks.Task<EvneTix.ServiceReference1.CompositeType> GetDataUsingDataContractAsync(EvneTix.ServiceReference1.CompositeType composite) {
            return base.Channel.GetDataUsingDataContractAsync(composite);
        }
        
        public string SMS(string clientid, string mobile, string msg, string receivetime, string destmobile) {
            return base.Channel.SMS(clientid, mobile, msg, receivetime, destmobile);
        }
        
        public System.Threading.Tasks.Task<string> SMSAsync(string clientid, string mobile, string msg, string receivetime, string destmobile) {
            return base.Channel.SMSAsync(clientid, mobile, msg, receivetime, destmobile);
        }
        
        public EvneTix.ServiceReference1.GenJinInfo[] GetGenJinInfo() {
            return base.Channel.GetGenJinInfo();
        }
        
        public System.Threading.Tasks.Task<EvneTix.ServiceReference1.GenJinInfo[]> GetGenJinInfoAsync() {
            return base.Channel.GetGenJinInfoAsync();
        }
        
        public string SendSMS(string smsInfo, string mobile) {
            return base.Channel.SendSMS(smsInfo, mobile);
        }
        
        public System.Threading.Tasks.Task<string> SendSMSAsync(string smsInfo, string mobile) {
            return base.Channel.SendSMSAsync(smsInfo, mobile);
        }
        
        public string SendSMSS(string smsInfo, string mobile, int emplID, string stage) {
            return base.Channel.SendSMSS(smsInfo, mobile, emplID, stage);
        }
        
        public System.Threading.Tasks.Task<string> SendSMSSAsync(string smsInfo, string mobile, int emplID, string stage) {
            return base.Channel.SendSMSSAsync(smsInfo, mobile, emplID, stage);
        }
        
        public string SendYZM(string mobile, string yzm) {
            return base.Channel.SendYZM(mobile, yzm);
        }
        
        public System.Threading.Tasks.Task<string> SendYZMAsync(string mobile, string yzm) {
            return base.Channel.SendYZMAsync(mobile, yzm);
        }
        
        public string SendYzmApp(string mobile, string yzm, string type) {
            return base.Channel.SendYzmApp(mobile, yzm, type);
        }
        
        public System.Threading.Tasks.Task<string> SendYzmAppAsync(string mobile, string yzm, string type) {
            return base.Channel.SendYzmAppAsync(mobile, yzm, type);
        }
    }
}

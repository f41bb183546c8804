namespace EvneTix.AliyunSMS {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AliyunSMS.sendsms")]
    public interface ISendsms {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sendsms/sendSms", ReplyAction="http://tempuri.org/sendsms/sendSmsResponse")]
        string sendSms(string phone, string data, string smsid, string signname);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sendsms/sendSms", ReplyAction="http://tempuri.org/sendsms/sendSmsResponse")]
        System.Threading.Tasks.Task<string> sendSmsAsync(string phone, string data, string smsid, string signname);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sendsms/sendSmsNew", ReplyAction="http://tempuri.org/sendsms/sendSmsNewResponse")]
        string sendSmsNew(string phone, string data, string smsid);
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sendsms/sendSmsNew", ReplyAction="http://tempuri.org/sendsms/sendSmsNewResponse")]
        System.Threading.Tasks.Task<string> sendSmsNewAsync(string phone, string data, string smsid);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SendsmsClient : System.ServiceModel.ClientBase<EvneTix.AliyunSMS.ISendsms>, EvneTix.AliyunSMS.ISendsms {
        
        public SendsmsClient() {
        }
        
        public SendsmsClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SendsmsClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SendsmsClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SendsmsClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string sendSms(string phone, string data, string smsid, string signname) {
            return base.Channel.sendSms(phone, data, smsid, signname);
        }
        
        public System.Threading.Tasks.Task<string> sendSmsAsync(string phone, string data, string smsid, string signname) {
            return base.Channel.sendSmsAsync(phone, data, smsid, signname);
        }
        
        public string sendSmsNew(string phone, string data, string smsid) {
            return base.Channel.sendSmsNew(phone, data, smsid);
        }
        
        public System.Threading.Tasks.Task<string> sendSmsNewAsync(string phone, string data, string smsid) {
            return base.Channel.sendSmsNewAsync(phone, data, smsid);
        }
    }
}

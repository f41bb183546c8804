namespace EvneTix.AliyunSMS {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AliyunSMS.ISendsms")]
    public interface ISendsms {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISendsms/sendSms", ReplyAction="http://tempuri.org/ISendsms/sendSmsResponse")]
        string sendSms(string phone, string data, string smsid, string signname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISendsms/sendSms", ReplyAction="http://tempuri.org/ISendsms/sendSmsResponse")]
        System.Threading.Tasks.Task<string> sendSmsAsync(string phone, string data, string smsid, string signname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISendsms/sendSmsNew", ReplyAction="http://tempuri.org/ISendsms/sendSmsNewResponse")]
        string sendSmsNew(string phone, string data, string smsid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISendsms/sendSmsNew", ReplyAction="http://tempuri.org/ISendsms/sendSmsNewResponse")]
        System.Threading.Tasks.Task<string> sendSmsNewAsync(string phone, string data, string smsid);
    }
}

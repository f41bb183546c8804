namespace EvneTix.ServiceReference1 {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IService1")]
    public interface IService1 {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/GetData", ReplyAction="http://tempuri.org/IService1/GetDataResponse")]
        string GetData(int value);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/GetData", ReplyAction="http://tempuri.org/IService1/GetDataResponse")]
        System.Threading.Tasks.Task<string> GetDataAsync(int value);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/GetDataUsingDataContract", ReplyAction="http://tempuri.org/IService1/GetDataUsingDataContractResponse")]
        CompositeType GetDataUsingDataContract(CompositeType composite);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/GetDataUsingDataContract", ReplyAction="http://tempuri.org/IService1/GetDataUsingDataContractResponse")]
        System.Threading.Tasks.Task<CompositeType> GetDataUsingDataContractAsync(CompositeType composite);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SMS", ReplyAction="http://tempuri.org/IService1/SMSResponse")]
        string SMS(string clientid, string mobile, string msg, string receivetime, string destmobile);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SMS", ReplyAction="http://tempuri.org/IService1/SMSResponse")]
        System.Threading.Tasks.Task<string> SMSAsync(string clientid, string mobile, string msg, string receivetime, string destmobile);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/GetGenJinInfo", ReplyAction="http://tempuri.org/IService1/GetGenJinInfoResponse")]
        GenJinInfo[] GetGenJinInfo();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/GetGenJinInfo", ReplyAction="http://tempuri.org/IService1/GetGenJinInfoResponse")]
        System.Threading.Tasks.Task<GenJinInfo[]> GetGenJinInfoAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SendSMS", ReplyAction="http://tempuri.org/IService1/SendSMSResponse")]
        string SendSMS(string smsInfo, string mobile);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SendSMS", ReplyAction="http://tempuri.org/IService1/SendSMSResponse")]
        System.Threading.Tasks.Task<string> SendSMSAsync(string smsInfo, string mobile);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SendSMSS", ReplyAction="http://tempuri.org/IService1/SendSMSSResponse")]
        string SendSMSS(string smsInfo, string mobile, int emplID, string stage);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SendSMSS", ReplyAction="http://tempuri.org/IService1/SendSMSSResponse")]
        System.Threading.Tasks.Task<string> SendSMSSAsync(string smsInfo, string mobile, int emplID, string stage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SendYZM", ReplyAction="http://tempuri.org/IService1/SendYZMResponse")]
        string SendYZM(string mobile, string yzm);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SendYZM", ReplyAction="http://tempuri.org/IService1/SendYZMResponse")]
        System.Threading.Tasks.Task<string> SendYZMAsync(string mobile, string yzm);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SendYzmApp", ReplyAction="http://tempuri.org/IService1/SendYzmAppResponse")]
        string SendYzmApp(string mobile, string yzm, string type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService1/SendYzmApp", ReplyAction="http://tempuri.org/IService1/SendYzmAppResponse")]
        System.Threading.Tasks.Task<string> SendYzmAppAsync(string mobile, string yzm, string type);
    }
}

namespace EvneTix.ServiceReference1 {
    
    // Data contract of GetGenJinInfo; no caller reads its members.
    [System.Runtime.Serialization.DataContractAttribute(Name="GenJinInfo", Namespace="http://schemas.datacontract.org/2004/07/")]
    public partial class GenJinInfo : object {
    }
}

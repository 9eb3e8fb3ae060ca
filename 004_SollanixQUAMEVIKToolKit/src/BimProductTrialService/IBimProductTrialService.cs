#pragma warning disable 1591

namespace Sollanix.QUAMEVIK.ToolKit.BimProductTrialService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="BimProductTrialService.IBimProductTrialService")]
    public interface IBimProductTrialService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimProductTrialService/ApplyTrial", ReplyAction="http://tempuri.org/IBimProductTrialService/ApplyTrialResponse")]
        int ApplyTrial(TrialUserInfo userInfo, string productCode, string version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimProductTrialService/ApplyTrial", ReplyAction="http://tempuri.org/IBimProductTrialService/ApplyTrialResponse")]
        System.Threading.Tasks.Task<int> ApplyTrialAsync(TrialUserInfo userInfo, string productCode, string version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimProductTrialService/CanApplyTrial", ReplyAction="http://tempuri.org/IBimProductTrialService/CanApplyTrialResponse")]
        bool CanApplyTrial(string productCode, string version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimProductTrialService/CanApplyTrial", ReplyAction="http://tempuri.org/IBimProductTrialService/CanApplyTrialResponse")]
        System.Threading.Tasks.Task<bool> CanApplyTrialAsync(string productCode, string version);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimProductTrialService/GetTrialUserInfoByUserName", ReplyAction="http://tempuri.org/IBimProductTrialService/GetTrialUserInfoByUserNameResponse")]
        TrialUserInfo GetTrialUserInfoByUserName(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBimProductTrialService/GetTrialUserInfoByUserName", ReplyAction="http://tempuri.org/IBimProductTrialService/GetTrialUserInfoByUserNameResponse")]
        System.Threading.Tasks.Task<TrialUserInfo> GetTrialUserInfoByUserNameAsync(string userName);
    }
}

#pragma warning restore 1591

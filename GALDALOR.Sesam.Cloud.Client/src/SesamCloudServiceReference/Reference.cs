namespace GALDALOR.Sesam.Cloud.Client.SesamCloudServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SesamCloudServiceReference.ISesamCloud")]
    public interface ISesamCloud {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISesamCloud/IsAuthenticated", ReplyAction="http://tempuri.org/ISesamCloud/IsAuthenticatedResponse")]
        bool IsAuthenticated();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISesamCloud/SubmitJob", ReplyAction="http://tempuri.org/ISesamCloud/SubmitJobResponse")]
        System.Guid SubmitJob(GALDALOR.Sesam.Cloud.Service.CloudJob cloudJob);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISesamCloud/GetJobStatus", ReplyAction="http://tempuri.org/ISesamCloud/GetJobStatusResponse")]
        GALDALOR.Sesam.Cloud.Service.CloudJobStatus GetJobStatus(System.Guid jobReference, bool getTaskStatus);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISesamCloud/GetTaskStatusDetails", ReplyAction="http://tempuri.org/ISesamCloud/GetTaskStatusDetailsResponse")]
        GALDALOR.Sesam.Cloud.Service.TaskStatusDetails GetTaskStatusDetails(System.Guid jobReference, int cloudTaskId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISesamCloud/GetSharedAccessSignature", ReplyAction="http://tempuri.org/ISesamCloud/GetSharedAccessSignatureResponse")]
        GALDALOR.Sesam.Cloud.Service.Data_Contracts.ContainerSignature GetSharedAccessSignature(string username);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISesamCloud/ClearTempData", ReplyAction="http://tempuri.org/ISesamCloud/ClearTempDataResponse")]
        bool ClearTempData(System.Guid jobId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISesamCloud/CancelJob", ReplyAction="http://tempuri.org/ISesamCloud/CancelJobResponse")]
        bool CancelJob(System.Guid jobId);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SesamCloudClient : System.ServiceModel.ClientBase<ISesamCloud>, ISesamCloud {
        
        public SesamCloudClient() {
        }
        
        public SesamCloudClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SesamCloudClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SesamCloudClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SesamCloudClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool IsAuthenticated() {
            return base.Channel.IsAuthenticated();
        }
        
        public System.Guid SubmitJob(GALDALOR.Sesam.Cloud.Service.CloudJob cloudJob) {
            return base.Channel.SubmitJob(cloudJob);
        }
        
        public GALDALOR.Sesam.Cloud.Service.CloudJobStatus GetJobStatus(System.Guid jobReference, bool getTaskStatus) {
            return base.Channel.GetJobStatus(jobReference, getTaskStatus);
        }
        
        public GALDALOR.Sesam.Cloud.Service.TaskStatusDetails GetTaskStatusDetails(System.Guid jobReference, int cloudTaskId) {
            return base.Channel.GetTaskStatusDetails(jobReference, cloudTaskId);
        }
        
        public GALDALOR.Sesam.Cloud.Service.Data_Contracts.ContainerSignature GetSharedAccessSignature(string username) {
            return base.Channel.GetSharedAccessSignature(username);
        }
        
        public bool ClearTempData(System.Guid jobId) {
            return base.Channel.ClearTempData(jobId);
        }
        
        public bool CancelJob(System.Guid jobId) {
            return base.Channel.CancelJob(jobId);
        }
    }
}

/*
 * WCF service contract for submitting jobs, polling job and task status, fetching a shared access
 * signature, clearing temporary data and cancelling jobs.
 */
using System.ServiceModel;
using System;
using GALDALOR.Sesam.Cloud.Service.Data_Contracts;

namespace GALDALOR.Sesam.Cloud.Service.Interfaces
{
    [ServiceContract]
    public interface ISesamCloud
    {
        [OperationContract]
        bool IsAuthenticated();

        [OperationContract]
        Guid SubmitJob(CloudJob cloudJob);

        [OperationContract]
        CloudJobStatus GetJobStatus(Guid jobReference, bool getTaskStatus);

        /// <summary>
        /// Tasks are addressed here by an int id, unlike the Guid TaskId on CloudTask.
        /// </summary>
        [OperationContract]
        TaskStatusDetails GetTaskStatusDetails(Guid jobReference, int cloudTaskId);

        [OperationContract]
        ContainerSignature GetSharedAccessSignature(string username = null);

        [OperationContract]
        bool ClearTempData(Guid jobId);

        [OperationContract]
        void CancelJob(Guid jobId);
    }
}

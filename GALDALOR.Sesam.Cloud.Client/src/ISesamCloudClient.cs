/*
 * Declares the caller-facing contract for the cloud job service: credentials, authentication and
 * network checks, job submission, status queries, access signatures, cancellation and shutdown,
 * and the JobEvents event on which CloudClient reports each polled status or polling error.
 */
using System;
using GALDALOR.Sesam.Cloud.Application;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Cloud.Service.Data_Contracts;

namespace GALDALOR.Sesam.Cloud.Client
{
    public interface ISesamCloudClient
    {
        event Action<ApplicationEvent> JobEvents;
        bool IsAuthenticated();
        Guid SubmitJob(CloudJob cloudJob);
        CloudJobStatus GetJobStatus(Guid jobReference, bool getTaskStatus);
        TaskStatusDetails GetTaskStatusDetails(Guid jobReference, System.Guid cloudTaskId);
        ContainerSignature GetSharedAccessSignature();
        void SpecifyUserCredentials(string userName, string password);
        void CancelJob(Guid jobId);
        void Close();
        bool CheckInternetConnection();
    }
}

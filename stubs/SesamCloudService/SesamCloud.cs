// Stand-in for the Sesam cloud service, the server behind the ISesamCloud contract that the clients' service
// reference (GALDALOR.Sesam.Cloud.Client) speaks, which runs the analyses on other machines. This one runs them on this machine: it hands
// out a shared access signature for one blob container of the storage it is given (Azurite on 127.0.0.1), and
// runs each task of a submitted job with the project's own GALDALOR.Sesam WindAnalysisJob on the workspace files the client
// uploaded under <service name>/<workspace>/, then uploads the task's Framework result SIN to
// <service name>/<workspace>/<task id>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using GALDALOR.BRIX.TaskExecution;
using GALDALOR.Sesam.Cloud.Client.SesamCloudServiceReference;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Cloud.Service.Data_Contracts;
using GALDALOR.Sesam.Wind.CloudConverters;
using GALDALOR.Sesam.Wind.CloudExtensionMethods;
using GALDALOR.Sesam.Wind.ExecutionModel;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace SesamCloudService
{
    using FileHelper = GALDALOR.Sesam.Wind.Helpers.FileHelper;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SesamCloud : ISesamCloud
    {
        /// <summary>
        /// basicHttpBinding carries no user, so every caller shares this container.
        /// </summary>
        public const string UserContainerName = "sesamcloud-user";

        private readonly CloudStorageAccount _account;
        private readonly CloudBlobContainer _container;
        private readonly string _workRoot;
        private readonly Dictionary<Guid, JobRun> _jobs = new Dictionary<Guid, JobRun>();

        public SesamCloud(CloudStorageAccount account, string workRoot)
        {
            _account = account;
            _container = account.CreateCloudBlobClient().GetContainerReference(UserContainerName);
            _workRoot = workRoot;
        }

        public bool IsAuthenticated()
        {
            // No credentials travel on basicHttpBinding, so there is nothing to refuse.
            return true;
        }

        public ContainerSignature GetSharedAccessSignature(string username = null)
        {
            _container.CreateIfNotExists();
            var policy = new SharedAccessBlobPolicy
            {
                Permissions = SharedAccessBlobPermissions.Read | SharedAccessBlobPermissions.Write |
                              SharedAccessBlobPermissions.Delete | SharedAccessBlobPermissions.List,
                SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(1)
            };
            return new ContainerSignature
            {
                Endpoint = _account.BlobEndpoint,
                ContainerName = _container.Name,
                SharedSignature = _container.GetSharedAccessSignature(policy)
            };
        }

        public Guid SubmitJob(CloudJob cloudJob)
        {
            cloudJob.JobId = Guid.NewGuid();
            cloudJob.Prepare();
            var run = new JobRun { Job = cloudJob, State = ExecutionState.Pending };
            foreach (var task in cloudJob.Groups.SelectMany(g => g.Tasks))
                run.Tasks.Add(new TaskRun { Task = task });
            lock (_jobs)
                _jobs.Add(cloudJob.JobId, run);

            Task.Factory.StartNew(() => RunJob(run), TaskCreationOptions.LongRunning);
            return cloudJob.JobId;
        }

        public CloudJobStatus GetJobStatus(Guid jobReference, bool getTaskStatus)
        {
            var run = Find(jobReference);
            lock (run)
            {
                var status = new CloudJobStatus
                {
                    JobId = run.Job.JobId,
                    Name = run.Job.Name,
                    ServiceName = run.Job.ServiceName,
                    JobState = run.State,
                    Message = run.Message,
                    Progress = run.Tasks.Count == 0 ? 1 : run.Tasks.Average(t => t.Progress)
                };
                if (getTaskStatus)
                {
                    status.TaskStatus = run.Tasks.Select(t => new CloudTaskStatus
                    {
                        TaskId = t.Task.TaskId,
                        State = t.State,
                        Message = t.Message,
                        Progress = t.Progress
                    }).ToList();
                }
                return status;
            }
        }

        public TaskStatusDetails GetTaskStatusDetails(Guid jobReference, int cloudTaskId)
        {
            throw new NotSupportedException();
        }

        public bool ClearTempData(Guid jobId)
        {
            var folder = Path.Combine(_workRoot, jobId.ToString());
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            return true;
        }

        public bool CancelJob(Guid jobId)
        {
            var run = Find(jobId);
            lock (run)
            {
                run.Cancelled = true;
                run.State = ExecutionState.Cancelled;
                foreach (var t in run.Tasks.Where(t => t.WindJob != null && !t.Ended))
                    t.WindJob.Cancel();
            }
            return true;
        }

        private JobRun Find(Guid jobId)
        {
            lock (_jobs)
            {
                JobRun run;
                if (!_jobs.TryGetValue(jobId, out run))
                    throw new FaultException<SchedulingFault>(new SchedulingFault { Message = "Unknown job " + jobId },
                                                              "Unknown job " + jobId);
                return run;
            }
        }

        private void RunJob(JobRun run)
        {
            lock (run)
            {
                if (!run.Cancelled)
                    run.State = ExecutionState.Running;
            }

            foreach (var t in run.Tasks)
            {
                try
                {
                    Start(run, t);
                }
                catch (Exception ex)
                {
                    End(run, t, ExecutionState.Error, ex.Message);
                }
            }

            // Each task is followed until its wind job ends; a completed one is Done only once its SIN is stored.
            while (run.Tasks.Any(t => !t.Ended))
            {
                foreach (var t in run.Tasks.Where(t => !t.Ended))
                    Follow(run, t);
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Ends a task; the job is Finished in the same step as its last task, so no status shows every task
        /// ended while the job still runs.
        /// </summary>
        private static void End(JobRun run, TaskRun t, ExecutionState state, string message)
        {
            lock (run)
            {
                t.Ended = true;
                t.State = state;
                t.Message = message;
                if (state == ExecutionState.Done)
                    t.Progress = 1;
                if (!run.Cancelled && run.Tasks.All(r => r.Ended))
                {
                    run.State = ExecutionState.Finished;
                    run.Message = string.Format("{0} of {1} tasks done", run.Tasks.Count(r => r.State == ExecutionState.Done), run.Tasks.Count);
                }
            }
        }

        private void Start(JobRun run, TaskRun t)
        {
            var blobFolder = run.Job.ServiceName + "/" + t.Task.ClientReference + "/";
            var projectFolder = Path.Combine(_workRoot, run.Job.JobId.ToString(), t.Task.ClientReference);
            Directory.CreateDirectory(projectFolder);

            // The workspace files the client uploaded (its top level only, not earlier results).
            foreach (var blob in _container.ListBlobs(blobFolder, false).OfType<CloudBlockBlob>())
            {
                var local = Path.Combine(projectFolder, blob.Name.Substring(blobFolder.Length));
                if (!File.Exists(local))
                    blob.DownloadToFile(local, FileMode.Create);
            }

            var loadcase = SchedulerTaskToSesamWindLoadcaseConverter.Convert(t.Task);
            loadcase.ProjectDirectory = projectFolder;
            var windJob = new WindAnalysisJob(WindAnalysisJob.TaskDefinitions[0], t.Task.TaskId.ToString(), loadcase)
            {
                ProjectFolderPath = projectFolder
            };
            t.BlobFolder = blobFolder + t.Task.TaskId + "/";
            lock (run)
            {
                if (run.Cancelled)
                {
                    End(run, t, ExecutionState.Cancelled, null);
                    return;
                }
                t.WindJob = windJob;
                windJob.Run();
            }
        }

        private void Follow(JobRun run, TaskRun t)
        {
            var state = t.WindJob.JobState;
            lock (run)
            {
                t.Progress = t.WindJob.Progress;
                t.Message = t.WindJob.StatusMessage;
                if (state != TaskExecutionJobState.Completed && state != TaskExecutionJobState.Failed && state != TaskExecutionJobState.Cancelled)
                {
                    t.State = state.ToExecutionState();
                    return;
                }
            }

            if (state != TaskExecutionJobState.Completed)
            {
                End(run, t, state.ToExecutionState(), t.WindJob.StatusMessage);
                return;
            }
            var sin = FileHelper.GetFrameworkOutPutFileSin(t.WindJob.WorkingDirectory);
            if (string.IsNullOrEmpty(sin))
            {
                End(run, t, ExecutionState.Error, "The analysis wrote no result SIN file");
                return;
            }
            _container.GetBlockBlobReference(t.BlobFolder + sin).UploadFromFile(Path.Combine(t.WindJob.WorkingDirectory, sin));
            End(run, t, ExecutionState.Done, "Result " + sin + " stored");
        }

        private class JobRun
        {
            public CloudJob Job;
            public ExecutionState State;
            public string Message;
            public bool Cancelled;
            public readonly List<TaskRun> Tasks = new List<TaskRun>();
        }

        private class TaskRun
        {
            public CloudTask Task;
            public WindAnalysisJob WindJob;
            public string BlobFolder;
            public ExecutionState State = ExecutionState.Pending;
            public string Message;
            public double Progress;
            public bool Ended;
        }
    }
}

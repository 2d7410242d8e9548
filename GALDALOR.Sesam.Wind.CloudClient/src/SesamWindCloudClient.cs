/*
 * Submits wind analysis loadcases as one cloud job through an ISesamCloudClient, tracks each
 * loadcase's progress on a placeholder WindAnalysisJob, and fetches results from blob storage.
 * SubmitJob has to run first: it fills SinFilesNames, the job lookup, the workspace and Job, and
 * the event handler, CancelJob, DownloadResults and DownloadSinFile all read these. Client job
 * events update the matching placeholder job. A Done task first has its SIN file downloaded on a
 * background task, and only then gets its state set. The shared access signature is cached and
 * reused for up to nine minutes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GALDALOR.Sesam.Cloud.Core.Azure;
using GALDALOR.Sesam.Cloud.Client;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Cloud.Service.Data_Contracts;
using GALDALOR.Sesam.Wind.CloudConverters;
using GALDALOR.Sesam.Wind.CloudData;
using GALDALOR.Sesam.Wind.CloudExtensionMethods;
using GALDALOR.Sesam.Wind.Utils;
using GALDALOR.Sesam.Wind.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;

namespace GALDALOR.Sesam.Wind.CloudClient
{
    using FileHelper = GALDALOR.Sesam.Wind.Helpers.FileHelper;
    public class SesamWindCloudClient
    {
        private readonly ISesamCloudClient _client;
        private List<WindAnalysisJob> _jobs;
        /// <summary>
        /// Placeholder jobs keyed by the Guid parsed from each JobId; the TaskId of each incoming
        /// event is looked up here.
        /// </summary>
        private Dictionary<Guid, WindAnalysisJob> _jobLookup;
        /// <summary>
        /// Maps a loadcase UniqueId to the full local path where its SIN result file should land.
        /// DownloadSinFile indexes it by event TaskId, so those ids have to coincide.
        /// </summary>
        public Dictionary<Guid, string> SinFilesNames;

        /// <summary>
        /// Ends up holding the ClientReference of the last task group in Job, and serves as the
        /// workspace folder in SIN blob paths.
        /// </summary>
        private string _workspace;
        public CloudJob Job { get; private set; }
        public ContainerSignature Signature { get; set; }
        private DateTime _signatureTimestamp;

        public SesamWindCloudClient(bool useDevelopment)
        {
            _client = new Cloud.Client.CloudClient(30, useDevelopment);
            SinFilesNames = new Dictionary<Guid, string>();
        }

        /// <summary>
        /// Accepts any ISesamCloudClient, so a substitute client can be injected in place of the
        /// real one.
        /// </summary>
        public SesamWindCloudClient(ISesamCloudClient fakeClient)
        {
            _client = fakeClient;
            SinFilesNames = new Dictionary<Guid, string>();
        }

        public bool IsAuthenticated()
        {
            return _client.IsAuthenticated();
        }

        public void SpecifyUserCredentials(string userName, string password)
        {
            _client.SpecifyUserCredentials(userName, password);
        }

        public ContainerSignature GetConnectionToContainer(bool force)
        {
            // A new signature is fetched when forced, when none is cached, or when the cached one
            // is older than nine minutes. One fetched 9.5 minutes ago is replaced; one fetched 8
            // minutes ago is reused.
            if (force || Signature == null || (DateTime.UtcNow - _signatureTimestamp).TotalMinutes > 9.0)
            {
                Signature = _client.GetSharedAccessSignature();
                _signatureTimestamp = DateTime.UtcNow;
            }

            return Signature;
        }

        public CloudJobStatus GetJobStatus()
        {
            // Reads Job.JobId, so SubmitJob must already have produced a Job.
            return _client.GetJobStatus(Job.JobId, false);
        }

        /// <summary>
        /// Prepare job with correct SIN files to submit
        /// </summary>
        /// <param name="loadcases">Loadcases to add</param>
        /// <param name="placeholderJobs">Place holder for display job status on toolbar logic. </param>
        /// <param name="context">Context containing all files. </param>
        public void SubmitJob(List<SesamWindLoadcase> loadcases, List<WindAnalysisJob> placeholderJobs, Context context)
        {
            // SIN names are built before the job is converted, so they already exist when the
            // first Done event arrives.
            SetSinfileNames(loadcases);
            _jobs = placeholderJobs;
            // Guid.Parse throws on a JobId that is not a Guid, and ToDictionary throws when two
            // placeholders share an id.
            _jobLookup = placeholderJobs.ToDictionary(j => Guid.Parse(j.JobId));

            Job = LoadcasesToSchedulerJobConverter.Convert(loadcases);

            if (Job != null)
            {
                foreach (CloudTaskGroup taskGroup in Job.Groups)
                {
                    // Every group receives the context properties, and _workspace keeps the
                    // ClientReference of the last group visited.
                    FillJobWithContextProperties(taskGroup, context);
                    _workspace = taskGroup.ClientReference;
                }

                // The id returned by the service replaces whatever JobId the converter set, and
                // later calls use that id.
                Job.JobId = _client.SubmitJob(Job);

                // Removing the handler before adding it leaves exactly one subscription, even if
                // SubmitJob runs several times.
                _client.JobEvents -= ClientJobEvents;
                _client.JobEvents += ClientJobEvents;
            }
            else
            {
                throw new NullReferenceException("Could not create Job from given data. Job not sent!");
            }
        }

        public void SetSinfileNames(IEnumerable<SesamWindLoadcase> lcs)
        {
            // Clearing keeps only the current loadcases; a repeated UniqueId in one call makes Add
            // throw.
            SinFilesNames.Clear();

            foreach (SesamWindLoadcase loadcase in lcs)
            {
                if (loadcase.Combination != null && !string.IsNullOrEmpty(loadcase.Combination.ResultInputFile))
                {
                    //its combination
                    var sinFileName = Regex.Replace(loadcase.Combination.ResultInputFile, @"R\d+\.SIN", "", RegexOptions.IgnoreCase);
                    // For a combination, the R number becomes an F number. With ResultInputFile
                    // "ABCR12.SIN", the first replace strips "R12.SIN" and leaves "ABC". The
                    // greedy ".*R" removes everything through the last R and leaves "12.SIN". The
                    // result is "ABCF12.SIN" inside the working directory.
                    var sinFileIndex = Regex.Replace(loadcase.Combination.ResultInputFile, ".*R", "");
                    SinFilesNames.Add(Guid.Parse(loadcase.UniqueId), Path.Combine(loadcase.WorkingDirectory, sinFileName + "F" + sinFileIndex));
                }
                else
                {
                    // Plain loadcases use file number 21 when RunPileSoil is set, and otherwise
                    // the FEM file number from the merge data; FileHelper combines that number
                    // with the root prefix.
                    SinFilesNames.Add(Guid.Parse(loadcase.UniqueId), Path.Combine(loadcase.WorkingDirectory, FileHelper.GetSinFileName(loadcase.RootPrefix, loadcase.RunPileSoil ? 21 : loadcase.WindMergeData.FemFileNumber)));
                }
            }
        }

        public string DownloadResults(string currentWorkspace)
        {
            if (Job != null)
            {
                // The result blob is ServiceName/workspace name/JobId.xml, and it is saved under
                // the same file name in currentWorkspace.
                string resultXmlPath = Path.Combine(Job.ServiceName, NameResolver.GetWorkspaceName(currentWorkspace), Job.JobId + ".xml");
                ContainerSignature container = GetConnectionToContainer(false);
                var helper = new BlobHelper(container.Endpoint, container.ContainerName, container.SharedSignature);

                if (helper.DoBlobExists(resultXmlPath))
                {
                    helper.DownloadFileToDirectory(Path.Combine(currentWorkspace, Path.GetFileName(resultXmlPath)), resultXmlPath);
                    var file = Path.Combine(currentWorkspace, Path.GetFileName(resultXmlPath));
                    return file;
                }

                throw new NullReferenceException("Result file: " + resultXmlPath + " not found in cloud.");
            }

            throw new NullReferenceException("Application do not listen for any job in cloud.");
        }

        public void CancelJob()
        {
            if (Job != null)
            {
                _client.CancelJob(Job.JobId);
                // After the cancel request, every tracked placeholder is marked Cancelled locally
                // without waiting for events.
                foreach (var job in _jobLookup)
                {
                    job.Value.JobState = GALDALOR.BRIX.TaskExecution.TaskExecutionJobState.Cancelled;
                }
            }
            else
            {
                throw new NullReferenceException("Application do not listen for any job in cloud.");
            }
        }

        public void Close()
        {
            // The handler is detached after closing, so later events no longer touch the
            // placeholders.
            _client.Close();
            _client.JobEvents -= ClientJobEvents;
        }

        public bool CheckInternetConnection()
        {
            return _client.CheckInternetConnection();
        }

        private void FillJobWithContextProperties(CloudTask task, Context context)
        {
            // Reflection copies every public property that has both a getter and a setter into the
            // task as a name/value pair.
            var properties = context.GetType().GetProperties();
            foreach (var prop in properties)
            {
                if (prop.CanRead && prop.CanWrite)
                {
                    var property = new Property { Name = prop.Name, Value = prop.GetValue(context, null) };
                    task.Properties.Add(property);
                }
            }
        }

        private void ClientJobEvents(Cloud.Application.ApplicationEvent obj)
        {
            if (!string.IsNullOrEmpty(obj.TaskId.ToString()))
            {
                // For a TaskId that is not tracked, only an Error event with Unknown state has an
                // effect, and its message goes to every tracked job; any other such event is
                // dropped.
                if (!_jobLookup.ContainsKey(obj.TaskId))
                {
                    if (obj.EventType == Cloud.Application.ApplicationEventType.Error && obj.TaskState == ExecutionState.Unknown)
                    {
                        foreach (var trackedJob in _jobLookup)
                        {
                            trackedJob.Value.StatusMessage = obj.Message;
                        }
                    }
                    return;
                }

                var job = _jobLookup[obj.TaskId];

                if (job != null)
                {
                    switch (obj.EventType)
                    {
                        case Cloud.Application.ApplicationEventType.Log:
                            {
                                job.Progress = obj.Progress;
                                job.StatusMessage = obj.Message;
                                break;
                            }
                        case Cloud.Application.ApplicationEventType.Standard:
                            {
                                // Once a job is killed, cancelled or finished, later standard
                                // events are ignored, so a late message cannot reopen it.
                                if (job.JobState == BRIX.TaskExecution.TaskExecutionJobState.Killed ||
                                    job.JobState == BRIX.TaskExecution.TaskExecutionJobState.Cancelled ||
                                    job.JobState == BRIX.TaskExecution.TaskExecutionJobState.Finished)
                                {
                                    // Job is already killed or canceled or finished. Just discard messages.
                                }
                                else if (obj.TaskState == ExecutionState.Done)
                                {
                                    // Should always wait for file to be present
                                    Task.Factory.StartNew(() => { DownloadResultAndSetStatus(job, obj); });
                                }
                                else
                                {
                                    // Non-Done states apply at once. Only Done waits for the
                                    // download, so a job does not show as finished before its SIN
                                    // file is local.
                                    SetStatus(job, obj);
                                }
                                break;
                            }
                        case Cloud.Application.ApplicationEventType.Warning:
                            {
                                job.StatusMessage = obj.Message;
                                break;
                            }
                        case Cloud.Application.ApplicationEventType.Error:
                            {
                                job.StatusMessage = obj.Message;
                                break;
                            }
                        default:
                            {
                                job.StatusMessage = obj.Message;
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// The state is set only when the download succeeds; otherwise the job keeps its previous
        /// state and message.
        /// </summary>
        private void DownloadResultAndSetStatus(WindAnalysisJob job, Cloud.Application.ApplicationEvent obj)
        {
            if (DownloadSinFile(obj.TaskId))
            {
                // Job is finished. Send application status
                SetStatus(job, obj);
            }
        }

        private void SetStatus(WindAnalysisJob job, Cloud.Application.ApplicationEvent obj)
        {
            job.Progress = obj.Progress;

            // A blank message leaves the previous status text in place.
            if (!String.IsNullOrWhiteSpace(obj.Message))
            {
                job.StatusMessage = obj.Message;
            }

            // The cloud execution state is mapped onto the task execution job state by an
            // extension method.
            job.JobState = obj.TaskState.ToTaskExecutionState();
        }

        private bool DownloadSinFile(Guid taskId)
        {
            // This may refresh the cached Signature, which the blob helper below reads.
            ContainerSignature container = GetConnectionToContainer(false);

            var serviceName = Job.ServiceName;
            // The blob path is ServiceName/workspace/taskId/file name; an id missing from
            // SinFilesNames throws KeyNotFoundException.
            string sinFilePath = Path.Combine(serviceName, _workspace, taskId.ToString(), Path.GetFileName(SinFilesNames[taskId]));

            var helper = new BlobHelper(Signature.Endpoint, Signature.ContainerName, Signature.SharedSignature);
            // Because of the short-circuit, the download is attempted only when the blob exists,
            // and the method returns true only when both steps succeed.
            return helper.DoBlobExists(sinFilePath) && helper.DownloadFileToDirectory(SinFilesNames[taskId], sinFilePath);
        }
    }
}

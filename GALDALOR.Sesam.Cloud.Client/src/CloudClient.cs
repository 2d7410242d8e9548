using System;

using System.Threading;
using System.Threading.Tasks;
using GALDALOR.Sesam.Cloud.Application;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Cloud.Service.Data_Contracts;

namespace GALDALOR.Sesam.Cloud.Client
{
    /// <summary>
    ///     Provides a client for the SESAM Cloud Service
    /// </summary>
    /// <remarks>
    ///     This class provides an easy to use interface to the SESAM Cloud Service.
    /// </remarks>
    public class CloudClient : ISesamCloudClient
    {
        private readonly ISesamCloudClientLibrary _cloudLibrary;
        private Task _listeningTask;
        private CancellationTokenSource _tokenSource = new CancellationTokenSource();

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudClient"/> class.
        /// </summary>
        /// <param name="pollingIntervalSeconds">The job polling interval in seconds. If omitted, a default value of 5 seconds is used.</param>
        /// <param name="useDevelopment">if set to <c>true</c> the service connects to the test environment. </param>
        public CloudClient(int pollingIntervalSeconds = 5, bool useDevelopment = false)
        {
            this.PollingIntervalSeconds = pollingIntervalSeconds;
            this._cloudLibrary = new SesamCloudClientLibrary(useDevelopment);
            this.AbortPollingOnFailure = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudClient"/> class.
        /// </summary>
        /// <param name="library">An instance of a class which implements <see cref="ISesamCloudClientLibrary"/></param>
        public CloudClient(ISesamCloudClientLibrary library)
        {
            // This constructor leaves PollingIntervalSeconds at 0, so unless it is set, polling
            // sleeps 0 ms between status requests.
            this._cloudLibrary = library;
            this.AbortPollingOnFailure = false;
        }

        public int PollingIntervalSeconds { get; set; }

        public bool AbortPollingOnFailure { get; set; }

        /// <summary>
        /// An event that is fired when the job progresses.
        /// </summary>
        public event Action<ApplicationEvent> JobEvents = delegate { };

        /// <summary>
        ///     This method checks if the user is authenticated for the service.
        /// </summary>
        /// <returns></returns>
        public bool IsAuthenticated()
        {
            return this._cloudLibrary.IsAuthenticated();
        }

        /// <summary>
        ///     Submits a job to the SESAM Cloud web service and starts polling for its progress.
        /// </summary>
        /// <param name="cloudJob">A filled in instance of <see cref="CloudJob"/></param>
        /// <returns></returns>
        public Guid SubmitJob(CloudJob cloudJob)
        {
            var jobId = this._cloudLibrary.SubmitJob(cloudJob);
            // The interval is converted to milliseconds for Thread.Sleep, so the default of 5
            // seconds becomes 5000. Values above about 2,147,483 seconds overflow the int.
            this.StartListeningForJobInSeparateThread(jobId, this.PollingIntervalSeconds * 1000);
            return jobId;
        }

        public CloudJobStatus GetJobStatus(Guid jobReference, bool getTaskStatus)
        {
            return this._cloudLibrary.GetJobStatus(jobReference, getTaskStatus);
        }

        public TaskStatusDetails GetTaskStatusDetails(Guid jobReference, Guid cloudTaskId)
        {
            throw new NotSupportedException();
        }

        public ContainerSignature GetSharedAccessSignature()
        {
            // A null username is always passed.
            return this._cloudLibrary.GetSharedAccessSignature(null);
        }

        public void ClearTempInfo(Guid jobId)
        {
            this._cloudLibrary.ClearTempData(jobId);
        }

        public void SpecifyUserCredentials(string userName, string password)
        {
            _cloudLibrary.SpecifyCredentials(userName, password);
        }

        public void CancelJob(Guid jobId)
        {
            this._cloudLibrary.CancelJob(jobId);
            // Close cancels the shared token, which ends polling for every job of this client, not
            // only jobId.
            this.Close();
        }

        public void Close()
        {
            _tokenSource.Cancel();
        }

        public bool CheckInternetConnection()
        {
            return _cloudLibrary.CheckInternetConnection();
        }

        private void StartListeningForJobInSeparateThread(Guid jobId, int pollingInterval)
        {
            // The task shares this client's token source, so Close or CancelJob stops every polling
            // task started so far; a source already cancelled is replaced, so a job submitted
            // afterwards is polled again.
            if (this._tokenSource.IsCancellationRequested)
            {
                this._tokenSource = new CancellationTokenSource();
            }
            var token = this._tokenSource.Token;
            _listeningTask = new Task(() => ListenForJobProgress(jobId, pollingInterval, token), token);
            _listeningTask.Start();
        }

        private void ListenForJobProgress(Guid jobId, int timeInterval, CancellationToken token)
        {
            CloudJobStatus jobStatus;
            bool shouldListen = false;

            // The loop runs while shouldListen is false, so setting it to true ends polling.
            while (!shouldListen)
            {
                if (token.IsCancellationRequested)
                {
                    // This throws OperationCanceledException, which ends the task as cancelled. It
                    // is checked once per cycle, so a cancel takes effect only after the current
                    // sleep.
                    token.ThrowIfCancellationRequested();
                }

                try
                {
                    // Any exception from the status call, or from a JobEvents handler, goes to the
                    // catch below. The loop then keeps polling, so a lasting error repeats every
                    // interval until the token is cancelled.
                    jobStatus = GetJobStatus(jobId, true);
                    if(jobStatus != null)
                    {
                        if(jobStatus.TaskStatus != null)
                        {
                            // Each task gets its own event. The job-level message is raised only
                            // when no task list came back.
                            foreach (CloudTaskStatus t in jobStatus.TaskStatus)
                            {
                                JobEvents(new ApplicationEvent(ApplicationEventType.Information, t.Message, t.State)
                                {
                                    TaskId = t.TaskId,
                                    Progress = t.Progress
                                });
                            }                            
                        }
                        else
                        {
                            JobEvents(new ApplicationEvent(ApplicationEventType.Information, jobStatus.Message, jobStatus.JobState));
                        }

                        if (jobStatus.JobState == ExecutionState.Finished)
                        {
                            shouldListen = true;
                        }

                        // Polling stops on ScheduleFailed. On Failed it stops only when
                        // AbortPollingOnFailure is set; otherwise it keeps going until Finished or
                        // cancellation.
                        if (jobStatus.JobState == ExecutionState.ScheduleFailed
                            || (jobStatus.JobState == ExecutionState.Failed && AbortPollingOnFailure))
                        {
                            shouldListen = true;
                        }
                    }

                    // The sleep also runs after a final state is seen, so the task ends one
                    // interval after the last event.
                    Thread.Sleep(timeInterval);
                }
                catch(Exception ex)
                {
                    // The ServiceUnavailable state marks errors raised by the client itself rather
                    // than a state reported by the service.
                    JobEvents(new ApplicationEvent(ApplicationEventType.Error,
                                   "Error while checking job state: " + ex.Message,
                                   ExecutionState.ServiceUnavailable));
                    Thread.Sleep(timeInterval);
                }
            }
        }
    }
}

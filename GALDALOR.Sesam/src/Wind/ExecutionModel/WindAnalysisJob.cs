/*
 * Wraps one wind loadcase analysis as a job whose progress, status and state can be observed.
 * Constructing a job numbers it, builds a task execution job from a task definition's model with
 * the loadcase as job data, and registers a callback. That callback copies incoming progress,
 * state and messages into this object and raises PropertyChanged. While SupressEvents is set,
 * events are held back and only the latest is kept until FlushLatestEvent sends it. Run validates
 * the loadcase, creates a per-job folder under the project folder and queues the job with a static
 * client, while a static constructor registers the task definitions and starts the task processor.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using GALDALOR.BRIX.TaskExecution;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.Sesam.ExecutionModel;
using log4net;
using Logger;
using System.Reflection;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    // ReSharper disable once InconsistentNaming
    public partial class WindAnalysisJob : INotifyPropertyChanged
    {
        /// <summary>
        /// Runs once, before the type is first used. Static field initializers, including the
        /// definitions collection, have already run by then, so the collection exists when
        /// definitions are added.
        /// </summary>
        static WindAnalysisJob()
        {
            InitializeTaskDefinitions();
            TaskProcessor.Start(OnProcessorEvent);
        }

        private static void InitializeTaskDefinitions()
        {
            // The result of this call is discarded. Only the definition below is offered, and it
            // calls the same factory again each time its TaskModel is read.
            TaskFactory.CreateStandardAnalysisTask();

            // Available definitions for the user
            taskDefinitions.Add(new WindAnalysisTaskDefinition(
                            name: "WaveWind Loadcase",
                            description: "WaveWind Loadcase",
                            factory: TaskFactory.CreateStandardAnalysisTask
            ));
        }

        /// <summary>
        /// Field with all known tasks for the Wind Parent Task.
        /// </summary>
        private static readonly ObservableCollection<WindAnalysisTaskDefinition> taskDefinitions = new ObservableCollection<WindAnalysisTaskDefinition>();
        public static ObservableCollection<WindAnalysisTaskDefinition> TaskDefinitions { get { return taskDefinitions; } }

        private static int _jobCount = 0;
        private static readonly TaskExecutionClient Client = new TaskExecutionClient();

        public WindAnalysisJob(WindAnalysisTaskDefinition taskDef, SesamWindLoadcase context)
        {
            // Interlocked.Increment gives each job a distinct number even when jobs are created on
            // several threads. The first job gets 1 and the id "Loadcase#1".
            JobNumber = Interlocked.Increment(ref _jobCount);
            string jobId = string.Format("Loadcase#{0}", JobNumber);
            Initialize(taskDef, jobId, context);
        }

        public WindAnalysisJob(WindAnalysisTaskDefinition taskDef, string jobId, SesamWindLoadcase context)
        {
            // The counter is advanced here too, so JobNumber stays distinct even though the caller
            // supplies the id.
            JobNumber = Interlocked.Increment(ref _jobCount);
            Initialize(taskDef, jobId, context);
        }

        private void Initialize(WindAnalysisTaskDefinition taskDef, string jobId, SesamWindLoadcase context)
        {
            ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            // Loadcase is set before TaskExecutionJob exists, so the setter only stores it in the
            // field. The job created next receives the same object as its data.
            Loadcase = context;
            Log.InfoFormat("Initialize with jobId: {0}, #parallelTasks {1}", jobId, TaskProcessor.Count); 
            JobId = jobId;
            TaskExecutionJob = new TaskExecutionJob(taskDef.TaskModel, context) { PublishTaskStatus = true };
            TaskExecutionJob.AddCallback(OnTaskExecutionEvent);
            SupressEvents = false;
        }

        public bool SupressEvents { get; set; }

        /// <summary>
        /// Sends the one event held back while SupressEvents was on, then clears it; events stored
        /// before it were overwritten and are not sent. With no handler attached nothing happens,
        /// and the held event stays for a later flush.
        /// </summary>
        public void FlushLatestEvent()
        {
            if (PropertyChanged != null)
            {
                // Locks the same object as RaisePropertyChanged, so the stored name and event are
                // read and cleared as a pair.
                lock (TaskExecutionJob)
                {
                    if (latestEvent != null)
                    {
                        PropertyChanged(this, new JobEvent(latestPropertyChanged, latestEvent, this));
                        latestPropertyChanged = ""; 
                        latestEvent = null;
                    }
                }
            }
        }
        #region "Read only properties by user"

        public int JobNumber { get; private set; }

        public string JobId { get; private set; }

        public string Description
        {
            get { return TaskExecutionJob.Description; }
            set { TaskExecutionJob.Description = value; }
        }

        public string ProjectFolderPath { get; set; }

        public string WorkingDirectory
        {
            // For example, project folder "C:\P" and id "Loadcase#2" give "C:\P\Loadcase#2". A
            // null ProjectFolderPath makes Path.Combine throw.
            get { return Path.Combine(ProjectFolderPath, JobId); }
        }
        #endregion

        public SesamWindLoadcase Loadcase
        {
            get
            {
                // Before the execution job exists, the field is the only copy. Afterwards the
                // job's data is returned through a cast, so it reads null if that data is of
                // another type.
                if (TaskExecutionJob == null)
                    return loadcase;

                return TaskExecutionJob.JobData as SesamWindLoadcase;
            }
            set
            {
                loadcase = value;
                if (TaskExecutionJob != null)
                {
                    TaskExecutionJob.JobData = value;
                }
                RaisePropertyChanged("Loadcase", null);
            }
        }

        public TaskExecutionJob TaskExecutionJob { get; private set; }

        private string latestPropertyChanged;
        private TaskExecutionEvent latestEvent; 

        private SesamWindLoadcase loadcase; 
        #region "Observables properties"

        private double progress;
        public double Progress
        {
            get
            {
                return progress;
            }

            set
            {
                // Equal values are dropped only once progress is above zero: setting 0 twice
                // raises two events, while setting 0.4 twice raises one.
                if (progress > 0 && value == progress) return; // only suppress progress if we have already show some
                progress = value;
                RaisePropertyChanged("Progress", new TaskExecutionEvent()
                {
                    EventType = TaskExecutionEventType.TaskRunning,
                    Progress = progress,
                    JobState = JobState,
                    JobId = JobGuid()
                });
            }
        }

        private string statusMessage;
        public string StatusMessage
        {
            get { return statusMessage; }
            set
            {
                // A repeated message is dropped, so the same text raised from several levels of
                // tasks notifies only once.
                if (value == statusMessage) return; // Suppress duplicate messages caused by task hierarchy

                statusMessage = value;
                RaisePropertyChanged("StatusMessage", new TaskExecutionEvent()
                {
                    EventType = TaskExecutionEventType.Message,
                    Message = statusMessage,
                    JobId = JobGuid()
                });
            }
        }

        /// <summary>
        /// With the default "Loadcase#N" ids the parse fails and events carry Guid.Empty. Only an
        /// id in GUID form, passed to the second constructor, gives a real value.
        /// </summary>
        private Guid JobGuid()
        {
            Guid id;
            return Guid.TryParse(JobId, out id) ? id : Guid.Empty;
        }

        private TaskExecutionJobState jobState;
        public TaskExecutionJobState JobState
        {
            get
            {
                return jobState;
            }
            set
            {
                if (value == jobState) return;
                jobState = value;
                TaskExecutionEvent e;
                // Every state change is raised as a TaskStarts event. For Failed it carries the
                // current status message as error information but no progress or job guid; other
                // states carry progress and the guid instead.
                if (jobState == TaskExecutionJobState.Failed)
                {
                    e = new TaskExecutionEvent
                    {
                        EventType = TaskExecutionEventType.TaskStarts,
                        JobState = JobState,
                        Time = DateTime.UtcNow,
                        ErrorInfo = new ErrorInformation { Message = StatusMessage }
                    };
                }
                else
                {
                    e = new TaskExecutionEvent
                    {
                        EventType = TaskExecutionEventType.TaskStarts,
                        JobState = jobState,
                        Time = DateTime.UtcNow,
                        Progress = progress,
                        JobId = JobGuid()
                    };
                }
                RaisePropertyChanged("JobState", e);
            }
        }
        #endregion
        // ReSharper restore InconsistentNaming

        #region "Task factories"
        internal static partial class TaskFactory
        {
            private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

            /// <summary>
            /// Each predicate below returns one Run flag of the loadcase unchanged.
            /// </summary>
            private static bool WajacIsRequired(SesamWindLoadcase loadcase)
            {
                return loadcase.RunWajac;
            }

            private static bool MergerIsRequired(SesamWindLoadcase loadcase)
            {
                return loadcase.RunMerger;
            }

            private static bool SestraIsRequired(SesamWindLoadcase loadcase)
            {
                return loadcase.RunSestra;
            }

            private static bool SestraReductionIsRequired(SesamWindLoadcase loadcase)
            {
                return loadcase.RunSestraReduction;
            }

            private static bool GensodIsRequired(SesamWindLoadcase loadcase)
            {
                return loadcase.RunGensod;
            }

            private static bool SpliceIsRequired(SesamWindLoadcase loadcase)
            {
                return loadcase.RunSplice;
            }

            private static bool SestraRetrakingIsRequired(SesamWindLoadcase loadcase)
            {
                return loadcase.RunSestraRetracking;
            }

            private static bool FrameworkIsRequired(SesamWindLoadcase loadcase)
            {
                return loadcase.RunFramework;
            }
        }
        #endregion
        #region "INotifyChanged Implementation "

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Completed, Failed and Cancelled count as end states.
        /// </summary>
        private bool IsCompleted()
        {
            return jobState == TaskExecutionJobState.Completed ||
                   jobState == TaskExecutionJobState.Failed ||
                   jobState == TaskExecutionJobState.Cancelled;
        }

        private void RaisePropertyChanged(string propertyName, TaskExecutionEvent e)
        {
            
            if (SupressEvents)
            {
                // While events are suppressed, those without an event object are dropped. After an
                // end state only TaskStarts events are stored, so a late progress or message event
                // cannot replace the final state event.
                if (e == null || (IsCompleted() && e.EventType != TaskExecutionEventType.TaskStarts))
                    return;
                lock (TaskExecutionJob)
                {            
                    latestPropertyChanged = propertyName;
                    latestEvent = e;
                } 
                return;
            }
            if (PropertyChanged != null)
            {
                // Handlers receive a JobEvent holding the property name, the execution event and
                // this job.
                PropertyChanged(this, new JobEvent(propertyName, e, this));
            }
        }
        #endregion

        #region "Processor events"

        private void OnTaskExecutionEvent(TaskExecutionEvent e)
        {
            switch (e.EventType)
            {
                case TaskExecutionEventType.TaskRunning:
                    {
                        // The callback writes backing fields directly, bypassing the setters and
                        // their duplicate checks, so every incoming event is forwarded as
                        // received.
                        progress = e.Progress;
                        statusMessage = e.Message;
                        RaisePropertyChanged("Progress", e);
                        break;
                    }
                case TaskExecutionEventType.TaskStarts:
                    {
                        progress = e.Progress;
                        statusMessage = e.Message;
                        jobState = e.JobState;
                        RaisePropertyChanged("JobState", e); //Since this is only used for JobList, we need JobState to trigger everything
                        break;
                    }
                case TaskExecutionEventType.Message:
                    {
                        statusMessage = e.Message;
                        RaisePropertyChanged("StatusMessage", e);
                        break;
                    }
                default:
                    {
                        // Event types without their own case are handled like messages.
                        statusMessage = e.Message;
                        RaisePropertyChanged("StatusMessage", e);
                        break;
                    }
            }
        }

        /// <summary>
        /// Passed to TaskProcessor.Start in the static constructor, so processor events are
        /// received and ignored.
        /// </summary>
        private static void OnProcessorEvent(TaskExecutionEvent e)
        {
        }
        #endregion

        #region Public interface
        /// <summary>
        /// Validates the loadcase, prepares the working directory and queues the job
        /// </summary>
        public void Run()
        {
            if (Loadcase == null)
            {
                var msg = "Loadcase not set";
                throw new InvalidOperationException(msg);
            }
            if (!Loadcase.Validate())
            {
                var msg = "Invalid loadcase. Check the trace for validation errors";
                throw new InvalidOperationException(msg);
            }

            // The folder is ProjectFolderPath plus JobId. It is created on the first run and
            // reused afterwards, and the loadcase is pointed at it before queueing.
            if (!Directory.Exists(WorkingDirectory))
                Directory.CreateDirectory(WorkingDirectory);

            Loadcase.WorkingDirectory = WorkingDirectory;
            // Queues on the single static client shared by all jobs.
            Client.QueueJob(TaskExecutionJob, true);
        }

        public bool CanRun
        {
            get {
                // Reading CanRun sets the loadcase's working directory before validating, the same
                // way Run does, so both check the same folder.
                Loadcase.WorkingDirectory = WorkingDirectory;
                return Loadcase.Validate();
            }
        }
        /// <summary>
        /// Cancels the analysis
        /// </summary>
        public void Cancel()
        {
            if (Loadcase == null)
            {
                var msg = "Loadcase not set";
                throw new InvalidOperationException(msg);
            }
            // Aborts through the shared client using the execution job's own JobId, not this
            // object's JobId string.
            Client.Abort(TaskExecutionJob.JobId);
        }

        public static void TerminateProcessing(bool waitUntilQueueIsEmpty)
        {
            // Static: it terminates the processor shared by every job, waiting for the queue to
            // empty first when asked to.
            TaskProcessor.Terminate(waitUntilQueueIsEmpty);
        }
        #endregion
    }

    /// <summary>
    /// Names one kind of analysis task and creates its task model on demand through a factory.
    /// </summary>
    public class WindAnalysisTaskDefinition
    {

        private Func<IExecutableTask> taskFactory;
        private IExecutableTask taskModel;

        /// <summary>
        /// Constructs an analysis task from a factory, this should be an internal job.
        /// A task is correspond to a IExecutableTask
        /// </summary>
        /// <param name="name"> name of the executable task</param>
        /// <param name="description"> description of the executable task</param>
        /// <param name="factory"> the factory for the task</param>
        internal WindAnalysisTaskDefinition(string name, string description, Func<IExecutableTask> factory)
        {
            // A null factory is rejected here, so TaskModel can always invoke it. TaskModel calls
            // the factory on every read, so each job gets whatever the factory returns at that
            // moment.
            if (factory == null) { throw new ArgumentException("Non-null factory is needed"); }

            Name = name;
            taskFactory = factory;
            Description = description;
        }

        /// <summary>
        /// return the task model for the executable task
        /// </summary>
        public IExecutableTask TaskModel { get { return taskFactory(); } }

        public string Name { get; private set; }
        public string Description { get; set; }

        /// <summary>
        /// Returns Name, so a definition shows by its name wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}

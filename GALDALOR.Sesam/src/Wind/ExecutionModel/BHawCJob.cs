/*
 * Wraps one wind loadcase analysis as a queued task-execution job and relays its progress,
 * messages and final state to PropertyChanged subscribers. A static constructor, run once per
 * process, creates the shared client, registers the single "WaveWind Loadcase" task definition and
 * starts the task processor that every instance queues onto. Each instance builds a
 * TaskExecutionJob from a definition's task model, with the loadcase as job data, and Run
 * validates the loadcase and queues that job. Job events reach OnTaskExecutionEvent, update the
 * cached progress, message and state, and pass through RaisePropertyChanged. That method either
 * fires at once or, while SupressEvents is set, keeps only the latest event until FlushLatestEvent
 * delivers it under a lock on the job.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;

using GALDALOR.BRIX.TaskExecution;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;

using GALDALOR.Sesam.ExecutionModel;

using log4net;

using Logger;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
	public class BHawCJob : INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by all instances and only changed through Interlocked.Increment, so concurrent
		/// constructors still get distinct job numbers starting at 1.
		/// </summary>
		private static int _jobCount;
		private static readonly TaskExecutionClient Client;
		private static ObservableCollection<WindAnalysisTaskDefinition> taskDefinitions;
		static BHawCJob()
		{
			Client = new TaskExecutionClient();

			// Must exist before InitializeTaskDefinitions runs, since that method adds to it.
			taskDefinitions = new ObservableCollection<WindAnalysisTaskDefinition>();

			InitializeTaskDefinitions();

			TaskProcessor.Start(OnProcessorEvent);
		}

		private static void InitializeTaskDefinitions()
		{
			TaskFactory.CreateStandardAnalysisTask();

			taskDefinitions.Add(new WindAnalysisTaskDefinition("WaveWind Loadcase", "WaveWind Loadcase", () => TaskFactory.CreateStandardAnalysisTask()));
		}

		public static ObservableCollection<WindAnalysisTaskDefinition> TaskDefinitions
		{
			get { return taskDefinitions; }
		}

		public BHawCJob(WindAnalysisTaskDefinition taskDef, SesamWindLoadcase context)
		{
			// The first job built with this constructor in a process gets JobNumber 1 and JobId
			// "Loadcase#1".
			JobNumber = Interlocked.Increment(ref _jobCount);
			string jobId = string.Format("Loadcase#{0}", JobNumber);

			Initialize(taskDef, jobId, context);
		}

		public BHawCJob(WindAnalysisTaskDefinition taskDef, string jobId, SesamWindLoadcase context)
		{
			// A number is used up here too, even though the caller supplies the id.
			JobNumber = Interlocked.Increment(ref _jobCount);

			Initialize(taskDef, jobId, context);
		}

		private void Initialize(WindAnalysisTaskDefinition taskDef, string jobId, SesamWindLoadcase context)
		{
			ILog log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

			// TaskExecutionJob is still null here, so the setter stores the loadcase in the field
			// and cannot yet forward it as job data; the job created below takes the same context
			// as its JobData instead.
			Loadcase = context;
			log.InfoFormat("Initialize with jobId: {0}, #parallelTasks {1}", jobId, TaskProcessor.Count);
			JobId = jobId;
			TaskExecutionJob = new TaskExecutionJob(taskDef.TaskModel, context)
			{
				PublishTaskStatus = true
			};
			// Every event from the executing job reaches OnTaskExecutionEvent, which relays it to
			// subscribers.
			TaskExecutionJob.AddCallback(OnTaskExecutionEvent);
			SupressEvents = false;
		}

		public bool SupressEvents
		{
			get;
			set;
		}

		private string latestPropertyChanged;
		private TaskExecutionEvent latestEvent;

		/// <summary>
		/// Delivers the one event buffered while SupressEvents was set and then clears the buffer.
		/// With no subscriber the buffer is kept for a later call. The lock is the same one
		/// RaisePropertyChanged takes when buffering, so an event cannot be replaced while it is
		/// sent and cleared.
		/// </summary>
		public void FlushLatestEvent()
		{
			if (PropertyChanged != null)
			{
				lock (TaskExecutionJob)
				{
					if (latestEvent != null)
					{
						PropertyChanged(this, new BHawCJobEvent(latestPropertyChanged, latestEvent, this));
						latestPropertyChanged = "";
						latestEvent = null;
					}
				}
			}
		}

		public int JobNumber { get; private set; }
		public string JobId { get; private set; }

		/// <summary>
		/// Only a JobId in Guid form yields a real id; the default "Loadcase#N" ids fail to parse
		/// and give Guid.Empty.
		/// </summary>
		private Guid EventJobId()
		{
			Guid id;
			return Guid.TryParse(JobId, out id) ? id : Guid.Empty;
		}

		public string Description
		{
			get { return TaskExecutionJob.Description; }
			set { TaskExecutionJob.Description = value; }
		}

		public string ProjectFolderPath { get; set; }

		private SesamWindLoadcase loadcase;
		/// <summary>
		/// Once Initialize has run, the getter reads the job's JobData, and yields null if that
		/// object is not a SesamWindLoadcase.
		/// </summary>
		public SesamWindLoadcase Loadcase
		{
			get
			{
				if (TaskExecutionJob == null)
				{
					return loadcase;
				}
				else
				{
					return TaskExecutionJob.JobData as SesamWindLoadcase;
				}
			}
			set
			{
				loadcase = value;

				if (TaskExecutionJob != null)
				{
					this.TaskExecutionJob.JobData = value;
				}

				this.RaisePropertyChanged("Loadcase", null);
			}
		}

		public TaskExecutionJob TaskExecutionJob { get; private set; }

		/// <summary>
		/// From 0 - 100 (%)
		/// </summary>
		private double progress;

		public double Progress
		{
			get { return progress; }
			set
			{
				// Repeats are skipped only above zero: setting 50 twice raises one event, while
				// setting 0 twice raises two.
				if (progress > 0 && value == progress)
				{
					return;
				}

				progress = value;
				var e = new TaskExecutionEvent()
				{
					EventType = TaskExecutionEventType.Progress, 
					Progress = this.progress,
					JobState = this.JobState, 
					JobId = EventJobId()
				};
				this.RaisePropertyChanged("Progress", e);
			}
		}

		private string statusMessage;

		public string StatusMessage
		{
			get { return statusMessage; }
			set
			{
				if (value == statusMessage)
				{
					return;
				}

				statusMessage = value;
				var e = new TaskExecutionEvent()
				{
					EventType = TaskExecutionEventType.Message, 
					Message = this.statusMessage,
					JobId = EventJobId()
				};
				this.RaisePropertyChanged("StatusMessage", e);
			}
		}

		private TaskExecutionJobState jobState;

		public TaskExecutionJobState JobState
		{
			get { return jobState; }
			set
			{
				if (value == jobState)
				{
					return;
				}

				jobState = value;
				TaskExecutionEvent e;
				// A faulted state sends its status message as error information but no JobId or
				// progress. Every other state sends both, and all of them are sent as Finished
				// events.
				if (this.jobState == TaskExecutionJobState.FAULTED)
				{
					e = new TaskExecutionEvent()
					{
						EventType = TaskExecutionEventType.Finished, 
						JobState = this.JobState,
						Time = DateTime.UtcNow,
						ErrorInfo = new ErrorInformation() { Message = this.StatusMessage }
					};
				}
				else
				{
					e = new TaskExecutionEvent()
					{
						EventType = TaskExecutionEventType.Finished, 
						JobState = jobState,
						Time = DateTime.UtcNow, 
						Progress = this.progress,
						JobId = EventJobId()
					};
				}

				RaisePropertyChanged("JobState", e);
			}
		}

		public bool CanRun
		{
			get
			{
				// Copies the working directory from the field kept by the Loadcase setter onto the
				// object the getter returns, then validates that object.
				this.Loadcase.WorkingDirectory = loadcase.WorkingDirectory;

				return Loadcase.Validate();
			}
		}

		public void Run()
		{
			if (Loadcase == null)
			{
				throw new InvalidOperationException("Loadcase not set");
			}

			if (!Loadcase.Validate())
			{
				throw new InvalidOperationException("Invalid loadcase. Check the trace for validation errors");
			}

			// CreateDirectory also creates any missing parent folders, so the job can write to the
			// working directory from its first step.
			if (!Directory.Exists(loadcase.WorkingDirectory))
			{
				Directory.CreateDirectory(loadcase.WorkingDirectory);
			}
			Loadcase.WorkingDirectory = loadcase.WorkingDirectory;

			Client.QueueJob(TaskExecutionJob, true);
		}

		public void Cancel()
		{
			if (Loadcase == null)
			{
				throw new InvalidOperationException("Loadcase not set");
			}

			// Aborts by the execution job's own id, not by the JobId string of this wrapper.
			Client.Abort(TaskExecutionJob.JobId);
		}

		public static void TerminateProcessing(bool waitUntilQueueIsEmpty)
		{
			// Stops the one processor shared by every job in the process, not just this instance's
			// job.
			TaskProcessor.Terminate(waitUntilQueueIsEmpty);
		}

		internal static class TaskFactory
		{
			private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

			/// <summary>
			/// Builds a fresh composite on each call from conditional steps, each gated by a flag
			/// on the loadcase it runs against. The Wajac and Sestra conversion steps share one
			/// flag, as does each pair of special loadcase steps.
			/// </summary>
			internal static IExecutableTask CreateStandardAnalysisTask()
			{
				Log.Info("Start creating new CompositeExecutableTask");
				Console.WriteLine("Start creating new CompositeExecutableTask");

				// Prepare loadcase
				var createWaveHeightFileTask = new ConditionalTask<SesamWindLoadcase>
				{
					If = (loadcase) => loadcase.CreateWaveHeightFileLoadCase,
					Then = new CreateWaveHeightFileTask { Name = "Run Wave Height Loadcase" }
				};

				var wajacTask = new ConditionalTask<SesamWindLoadcase>
				{
					If = (loadcase) => loadcase.RunConversionToBHawC,
					Then = new WajacForBHawCTask { Name = "Run Wajac" }
				};

				var sestraTask = new ConditionalTask<SesamWindLoadcase>
				{
					If = (loadcase) => loadcase.RunConversionToBHawC,
					Then = new SestraForBHawCTask { Name = "Run Sestra for BHawC", ShallRunSpliceReduction = false, ShallRunRetracking = false }
				};


				// Special Loadcases
				var specialWajacTask = new ConditionalTask<SesamWindLoadcase>
				{
					If = (loadcase) => loadcase.RunBHawCEigenvalueLoadCase,
					Then = new CalmSeaGravityBHawCLoadCaseTask{ Name = "Run BHawC Eigenvalue Wajac Loadcase" }
				};

				// Special Loadcases
				var specialSestraBHawCLoadcaseTask = new ConditionalTask<SesamWindLoadcase>
				{
					If = (loadcase) => loadcase.RunBHawCEigenvalueLoadCase,
					Then = new SestraBHawCEigenValueLoadCaseTask { Name = "Run BHawC Eigenvalue Sestra Loadcase" }
				};

				var specialBHawCLoadcaseTask = new ConditionalTask<SesamWindLoadcase>
				{
					If = (loadcase) => loadcase.RunCalmSeaGravityBHawCLoadCase,
					Then = new CalmSeaGravityBHawCLoadCaseTask { Name = "Run BHawC Special Wajac Loadcase" }
				};

				// Special Loadcases
				var specialSestraTask = new ConditionalTask<SesamWindLoadcase>
				{
					If = (loadcase) => loadcase.RunCalmSeaGravityBHawCLoadCase,
					Then = new SestraCalmSeaGravityBHawCLoadCaseTask { Name = "Run BHawC Special Sestra Loadcase" }
				};

				// The steps are passed as wave height, conversion pair, calm sea gravity pair,
				// then eigenvalue pair, which differs from the order they are declared in.
				var executionTask = new CompositeExecutableTask(createWaveHeightFileTask, wajacTask, sestraTask, specialBHawCLoadcaseTask, specialSestraTask, specialWajacTask, specialSestraBHawCLoadcaseTask);

				Console.WriteLine("CompositeExecutableTask(waveHeightTask {0}, wajacTask {1}, sestraTask {2}, specialBHawCLoadcaseTask {3}, specialSestraBHawCLoadcaseTask {4}, eigenValueWajacTask {5}, eigenValueSestraTask {6})",
									createWaveHeightFileTask.Name,
									wajacTask.Name,
									sestraTask.Name,
									specialBHawCLoadcaseTask.Name,
									specialSestraTask.Name,
									specialWajacTask.Name,
									specialSestraBHawCLoadcaseTask.Name);

				Log.Info("Created new CompositeExecutableTask");

				return executionTask;
			}
		}

		private static void OnProcessorEvent(TaskExecutionEvent e)
		{

		}

		public event PropertyChangedEventHandler PropertyChanged;
		private bool IsCompleted()
		{
			// SUCCEEDED, FAULTED and USER_ABORTED are treated as terminal; any other state counts
			// as still running.
			return jobState == TaskExecutionJobState.SUCCEEDED || jobState == TaskExecutionJobState.FAULTED || jobState == TaskExecutionJobState.USER_ABORTED;
		}

		private void RaisePropertyChanged(string propertyName, TaskExecutionEvent e)
		{
			// While suppressed, events without payload, such as the Loadcase notification, are
			// dropped. After completion, only Finished events may replace the buffer, so a final
			// state is not overwritten by a late progress or message event. Only the newest event
			// is kept: Progress 10, Progress 20 and then Finished leave just Finished for
			// FlushLatestEvent.
			if (SupressEvents)
			{
				if (e == null || (IsCompleted() && e.EventType != TaskExecutionEventType.Finished))
				{
					return;
				}
				lock (TaskExecutionJob)
				{
					this.latestPropertyChanged = propertyName;
					this.latestEvent = e;
				}
				return;
			}

			if (PropertyChanged != null)
			{
				PropertyChanged(this, new BHawCJobEvent(propertyName, e, this));
			}
		}

		/// <summary>
		/// Writes the backing fields directly instead of using the property setters, so no
		/// duplicate check is applied and the received event is forwarded as it is, rather than a
		/// rebuilt one.
		/// </summary>
		private void OnTaskExecutionEvent(TaskExecutionEvent e)
		{
			switch (e.EventType)
			{
				case TaskExecutionEventType.Progress:
					this.progress = e.Progress;
					this.statusMessage = e.Message;
					this.RaisePropertyChanged("Progress", e);
					break;
				case TaskExecutionEventType.Finished:
					this.progress = e.Progress;
					this.statusMessage = e.Message;
					// Only a Finished event changes the cached job state, which IsCompleted then
					// reads when filtering suppressed events.
					this.jobState = e.JobState;
					this.RaisePropertyChanged("JobState", e);
					break;
				case TaskExecutionEventType.Message:
					this.statusMessage = e.Message;
					this.RaisePropertyChanged("StatusMessage", e);
					break;
				default:
					// Any other event type is treated like a message and reported under
					// StatusMessage.
					this.statusMessage = e.Message;
					this.RaisePropertyChanged("StatusMessage", e);
					break;
			}
		}
	}
}

// Stand-in for the maker's task execution library (GALDALOR.BRIX.TaskExecution): one job, a task tree run in order on a
// worker thread of TaskProcessor with its job data as context. The job raises a StateChange event when it starts
// (Processing), status and progress events while its tasks run, and exactly one StateChange event with its final state
// (Completed, Failed with the exception text, or Cancelled) at the end, always as its last event. Every job raises its
// events under one lock shared by all jobs. A job queued where a SynchronizationContext is current (a window's thread)
// posts them to that context, in the order raised. With none (batch, the cloud service) they are delivered inside that
// lock on the raising thread (the worker, or the one that aborts the job), so the events of all jobs are handled one at
// a time, each job's in order. A handler may cancel a job (the lock is re-entrant); it must not wait for another job's
// event.
using System;
using System.Collections.Generic;
using System.Threading;
using GALDALOR.BRIX.TaskExecution.ExecutionModel;
using GALDALOR.BRIX.TaskExecution.TaskProcessing.TaskProcessExecution;
using GALDALOR.BRIX.TaskExecution.TaskProcessing.TaskProcessExecution.TaskExceptions;

namespace GALDALOR.BRIX.TaskExecution
{
    public class TaskExecutionJob
    {
        private static readonly object RaiseLock = new object();
        private readonly IExecutableTask task;
        private readonly List<Action<TaskExecutionEvent>> callbacks = new List<Action<TaskExecutionEvent>>();
        private volatile bool abortRequested;
        private int finished;
        private double lastProgress;
        private SynchronizationContext context;

        public TaskExecutionJob(IExecutableTask task, object jobData)
        {
            this.task = task;
            JobData = jobData;
            JobId = Guid.NewGuid();
            State = TaskExecutionJobState.Created;
        }

        public Guid JobId { get; private set; }

        public object JobData { get; set; }

        public string Description { get; set; }

        /// <summary>When true, the status text of each task is published as a TaskStatusChanged event.</summary>
        public bool PublishTaskStatus { get; set; }

        internal TaskExecutionJobState State { get; private set; }

        public void AddCallback(Action<TaskExecutionEvent> callback)
        {
            lock (callbacks)
            {
                callbacks.Add(callback);
            }
        }

        /// <summary>Keeps the context current on the queueing thread: the job's events are raised through it.</summary>
        internal void CaptureContext()
        {
            context = SynchronizationContext.Current;
        }

        internal bool AbortRequested
        {
            get { return abortRequested; }
        }

        /// <summary>Marks the job aborted: the running task's next CheckIfSuspendOrAbort throws.</summary>
        internal void RequestAbort()
        {
            lock (RaiseLock)
            {
                if (abortRequested || finished != 0) return;
                abortRequested = true;
                Raise(TaskExecutionEventType.StateChange, TaskExecutionJobState.Cancelling, lastProgress, "Cancelling", null);
            }
        }

        /// <summary>Runs the task tree on the calling (worker) thread.</summary>
        internal void Execute()
        {
            if (abortRequested)
            {
                Finish(TaskExecutionJobState.Cancelled, "Cancelled before it started", null);
                return;
            }
            Raise(TaskExecutionEventType.StateChange, TaskExecutionJobState.Processing, 0, "Processing", null);
            var scope = new JobScope(this, 0.0, 1.0);
            try
            {
                scope.CheckIfSuspendOrAbort();
                ((IRunnableTask)task).Run(scope, JobData);
                scope.CheckIfSuspendOrAbort();
                Finish(TaskExecutionJobState.Completed, "Completed", null);
            }
            catch (Exception ex)
            {
                if (abortRequested || ex is TaskAbortedException)
                    Finish(TaskExecutionJobState.Cancelled, "Cancelled", null);
                else
                    Finish(TaskExecutionJobState.Failed, ex.Message, ex);
            }
        }

        /// <summary>Ends a job that never ran (aborted while queued, or dropped by Terminate).</summary>
        internal void Drop()
        {
            Finish(TaskExecutionJobState.Cancelled, "Cancelled before it started", null);
        }

        private void Finish(TaskExecutionJobState state, string message, Exception ex)
        {
            lock (RaiseLock)
            {
                if (Interlocked.Exchange(ref finished, 1) != 0) return;
                Raise(TaskExecutionEventType.StateChange, state, state == TaskExecutionJobState.Completed ? 1.0 : lastProgress, message,
                    ex == null ? null : new ErrorInformation { Message = ex.Message, Exception = ex });
            }
        }

        internal void Raise(TaskExecutionEventType type, TaskExecutionJobState state, double progress, string message, ErrorInformation error)
        {
            lock (RaiseLock)
            {
                if (type == TaskExecutionEventType.StateChange)
                    State = state;
                else
                    state = State;
                lastProgress = progress;
                var e = new TaskExecutionEvent
                {
                    EventType = type,
                    JobState = state,
                    Progress = progress,
                    Message = message,
                    JobId = JobId,
                    Time = DateTime.UtcNow,
                    ErrorInfo = error
                };
                if (context == null)
                    Deliver(e);
                else
                    context.Post(posted => Deliver((TaskExecutionEvent)posted), e);
            }
        }

        private void Deliver(TaskExecutionEvent e)
        {
            Action<TaskExecutionEvent>[] targets;
            lock (callbacks)
            {
                targets = callbacks.ToArray();
            }
            foreach (var callback in targets)
                callback(e);
            TaskProcessor.RaiseProcessorEvent(e);
        }
    }
}

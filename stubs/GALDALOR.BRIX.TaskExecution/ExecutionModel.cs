// Stand-in for the maker's task execution library (GALDALOR.BRIX.TaskExecution.ExecutionModel): the task tree a job
// runs. ExecutableTaskBase<C> runs PreExecute -> ExecuteTask -> PostExecute with the job data as context; an exception
// fails the job with its text. ConditionalTask<T> runs Then only when If(job data) holds; CompositeExecutableTask runs
// its children in order and stops at the first failure. The scope a task gets reports status and progress to its job
// and, cast to IControlEventCoordination, throws once the job is aborted.
using System;
using System.Diagnostics;
using GALDALOR.BRIX.TaskExecution.TaskProcessing.TaskProcessExecution;

namespace GALDALOR.BRIX.TaskExecution.ExecutionModel
{
    public interface IExecutableTask
    {
        string Name { get; }
    }

    public interface IScope
    {
        TaskProgressEventType State { set; }

        string Status { get; set; }

        /// <summary>Progress of the task in this scope, 0..1.</summary>
        double Progress { get; set; }

        /// <summary>Publishes the status and progress set since the last update to the job.</summary>
        void Update();
    }

    public interface IControlEventCoordination
    {
        /// <summary>Throws once the job is aborted.</summary>
        void CheckIfSuspendOrAbort();
    }

    public enum TaskProgressEventType
    {
        IsRunning,
        HasFailed,
        HasBeenCancelled
    }

    /// <summary>Base of every task context (the job data); it carries the job's progress.</summary>
    public class ExecutableTaskContextBase
    {
        public double Progress { get; set; }
    }

    public abstract class ExecutableTaskBase<C> : IExecutableTask, IRunnableTask where C : ExecutableTaskContextBase
    {
        public string Name { get; set; }

        protected virtual void PreExecute(IScope scope, object context)
        {
        }

        protected abstract void ExecuteTask(IScope scope, C context);

        protected virtual void PostExecute(IScope scope, object context)
        {
        }

        void IRunnableTask.Run(JobScope scope, object context)
        {
            scope.Status = Name;
            scope.Update();
            PreExecute(scope, context);
            scope.CheckIfSuspendOrAbort();
            ExecuteTask(scope, (C)context);
            scope.CheckIfSuspendOrAbort();
            PostExecute(scope, context);
            scope.Progress = 1.0;
            scope.Update();
        }
    }

    public class ConditionalTask<T> : IExecutableTask, IRunnableTask
    {
        public Func<T, bool> If { get; set; }

        public IExecutableTask Then { get; set; }

        public string Name
        {
            get { return Then != null ? Then.Name : null; }
        }

        void IRunnableTask.Run(JobScope scope, object context)
        {
            if (Then != null && If != null && If((T)context))
                ((IRunnableTask)Then).Run(scope, context);
        }
    }

    public class CompositeExecutableTask : IExecutableTask, IRunnableTask
    {
        private readonly IExecutableTask[] tasks;

        public CompositeExecutableTask(params IExecutableTask[] tasks)
        {
            this.tasks = tasks;
        }

        public string Name { get; set; }

        /// <summary>Each child gets an equal share of this task's progress.</summary>
        void IRunnableTask.Run(JobScope scope, object context)
        {
            for (int i = 0; i < tasks.Length; i++)
            {
                scope.CheckIfSuspendOrAbort();
                ((IRunnableTask)tasks[i]).Run(scope.Part(i, tasks.Length), context);
            }
        }
    }

    public static class ProcessUtilities
    {
        /// <summary>Kills the process and every process it started.</summary>
        public static void KillRecursively(Process process)
        {
            try
            {
                foreach (var child in Children(process.Id))
                    KillRecursively(child);
                if (!process.HasExited) process.Kill();
            }
            catch (InvalidOperationException)
            {
                // the process has already exited
            }
        }

        private static System.Collections.Generic.IEnumerable<Process> Children(int parentId)
        {
            var result = new System.Collections.Generic.List<Process>();
            // On Linux/Mono the parent of each process is in /proc/<pid>/stat (4th field).
            if (!System.IO.Directory.Exists("/proc")) return result;
            foreach (var dir in System.IO.Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(System.IO.Path.GetFileName(dir), out pid)) continue;
                try
                {
                    string stat = System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "stat"));
                    string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                    if (int.Parse(fields[1]) == parentId) result.Add(Process.GetProcessById(pid));
                }
                catch (Exception)
                {
                    // the process ended while it was read
                }
            }
            return result;
        }
    }
}

namespace GALDALOR.BRIX.TaskExecution.TaskProcessing.TaskProcessExecution
{
    using GALDALOR.BRIX.TaskExecution.ExecutionModel;
    using GALDALOR.BRIX.TaskExecution.TaskProcessing.TaskProcessExecution.TaskExceptions;

    internal interface IRunnableTask
    {
        void Run(JobScope scope, object context);
    }

    /// <summary>The scope of one task in a job: its share [offset, offset+weight] of the job's progress.</summary>
    internal class JobScope : IScope, IControlEventCoordination
    {
        private readonly TaskExecutionJob job;
        private readonly double offset;
        private readonly double weight;
        private double progress;
        private string lastStatus;

        internal JobScope(TaskExecutionJob job, double offset, double weight)
        {
            this.job = job;
            this.offset = offset;
            this.weight = weight;
        }

        public TaskProgressEventType State { get; set; }

        public string Status { get; set; }

        public double Progress
        {
            get { return progress; }
            set { progress = Math.Max(0.0, Math.Min(1.0, value)); }
        }

        internal JobScope Part(int index, int count)
        {
            return new JobScope(job, offset + weight * index / count, weight / count);
        }

        public void Update()
        {
            double jobProgress = offset + weight * progress;
            if (job.PublishTaskStatus && Status != lastStatus)
            {
                lastStatus = Status;
                job.Raise(TaskExecutionEventType.TaskStatusChanged, job.State, jobProgress, Status, null);
            }
            job.Raise(TaskExecutionEventType.Progress, job.State, jobProgress, Status, null);
        }

        public void CheckIfSuspendOrAbort()
        {
            if (job.AbortRequested)
                throw new TaskAbortedException("The job was aborted by the client");
        }
    }
}

namespace GALDALOR.BRIX.TaskExecution.TaskProcessing.TaskProcessExecution.TaskExceptions
{
    internal class TaskAbortedException : Exception
    {
        public TaskAbortedException(string message) : base(message)
        {
        }
    }
}

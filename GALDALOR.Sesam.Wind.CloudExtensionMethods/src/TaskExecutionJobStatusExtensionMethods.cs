using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.BRIX.TaskExecution;

namespace GALDALOR.Sesam.Wind.CloudExtensionMethods
{
    /// <summary>
    /// Static class that define extension methods to map the internal state from the Task Execution Processing library
    /// and the state objects from the Cloud.Core.Services interface library
    /// </summary>
    public static class TaskExecutionJobStatusExtensionMethods
    {
        /// <summary>
        /// Returns the corresponding execution state from the Cloud.Core.Interface library
        /// </summary>
        /// <param name="source">Task execution state from the Task Exceution library</param>
        /// <returns>Execution state from the Cloud.Core.Interface library</returns>
        public static ExecutionState ToExecutionState(this TaskExecutionJobState source)
        {
            // Each named state maps one-to-one onto a cloud state, so a round trip through
            // ToTaskExecutionState returns the same value; a member added to either enum needs a
            // case in both methods to keep that true.
            switch (source)
            {
                // The cloud side has no manager concept, so waiting for a manager shows as
                // pending.
                case TaskExecutionJobState.WaitingForManager:
                    return ExecutionState.Pending;
                case TaskExecutionJobState.Assigned:
                    return ExecutionState.WorkerAssigned;
                case TaskExecutionJobState.Running:
                    return ExecutionState.Running;
                // A recoverable error is reported to the cloud side as a warning, and an
                // unrecoverable one as an error; ToTaskExecutionState maps both back the same way.
                case TaskExecutionJobState.RecoverableError:
                    return ExecutionState.Warning;
                case TaskExecutionJobState.UnRecoverableError:
                    return ExecutionState.Error;
                case TaskExecutionJobState.Completed:
                    return ExecutionState.Completed;
                case TaskExecutionJobState.Cancelling:
                    return ExecutionState.Cancelling;
                case TaskExecutionJobState.Cancelled:
                    return ExecutionState.Cancelled;
                case TaskExecutionJobState.Unknown:
                    return ExecutionState.Unknown;
                default:
                    // Any value outside the nine named states, such as an undefined number cast to
                    // the enum, falls through to -1 instead of throwing, so callers must be
                    // prepared for a value that matches no named member.
                    return (ExecutionState)(-1);
            }
        }

        /// <summary>
        /// Returns the corresponding task execution state from the Task Process library
        /// </summary>
        /// <param name="source">Execution state from the Cloud.Core.Interface library</param>
        /// <returns>Task execution state from the Task Process library</returns>
        public static TaskExecutionJobState ToTaskExecutionState(this ExecutionState source)
        {
            switch (source)
            {
                case ExecutionState.Pending:
                    return TaskExecutionJobState.WaitingForManager;
                case ExecutionState.WorkerAssigned:
                    return TaskExecutionJobState.Assigned;
                case ExecutionState.Running:
                    return TaskExecutionJobState.Running;
                case ExecutionState.Warning:
                    return TaskExecutionJobState.RecoverableError;
                case ExecutionState.Error:
                    return TaskExecutionJobState.UnRecoverableError;
                case ExecutionState.Completed:
                    return TaskExecutionJobState.Completed;
                case ExecutionState.Cancelling:
                    return TaskExecutionJobState.Cancelling;
                case ExecutionState.Cancelled:
                    return TaskExecutionJobState.Cancelled;
                case ExecutionState.Unknown:
                    return TaskExecutionJobState.Unknown;
                default:
                    // Values not listed above become -1 rather than raising an exception; callers
                    // that switch on the result need their own handling for that case.
                    return (TaskExecutionJobState)(-1);
            }
        }
    }
}

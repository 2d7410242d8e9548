// Stand-in for the maker's task execution library (GALDALOR.BRIX.TaskExecution): the event types and job states.
// The callers name the same meaning with different words (GALDALOR.Sesam WindAnalysisJob: TaskRunning/TaskStarts/Message and
// Completed/Failed/Cancelled; GALDALOR.Sesam BHawCJob: Progress/Finished/Message and SUCCEEDED/FAULTED/USER_ABORTED; the program
// SesamWindGUI: Progress/StateChange/TaskStatusChanged and Complete/Faulted/Cancelled/Aborted; GALDALOR.Sesam.Wind.CloudClient: Finished/Killed; GALDALOR.Sesam.Wind.CloudExtensionMethods the
// cloud states), so each word is a member here and the words of one meaning share one value.
namespace GALDALOR.BRIX.TaskExecution
{
    public enum TaskExecutionEventType
    {
        /// <summary>Progress tick of the running task.</summary>
        Progress = 0,
        TaskRunning = Progress,

        /// <summary>The job changed its state (JobState holds the new one).</summary>
        StateChange = 1,
        TaskStarts = StateChange,
        Finished = StateChange,

        /// <summary>Status text of the running task.</summary>
        TaskStatusChanged = 2,
        Message = TaskStatusChanged
    }

    public enum TaskExecutionJobState
    {
        Created = 0,
        WaitingForManager = 1,
        Assigned = 2,
        Processing = 3,
        Running = Processing,
        Cancelling = 4,
        Completed = 5,
        Complete = Completed,
        Finished = Completed,
        SUCCEEDED = Completed,
        Failed = 6,
        Faulted = Failed,
        FAULTED = Failed,
        UnRecoverableError = Failed,
        Cancelled = 7,
        Aborted = Cancelled,
        USER_ABORTED = Cancelled,
        RecoverableError = 8,
        Killed = 9,
        Unknown = 10
    }
}

// Stand-in for the maker's task execution library (GALDALOR.BRIX.TaskExecution): the event a job raises to its
// callbacks, and the error information a failed job carries.
using System;

namespace GALDALOR.BRIX.TaskExecution
{
    public class TaskExecutionEvent
    {
        public TaskExecutionEventType EventType { get; set; }

        /// <summary>Progress of the whole job, 0..1.</summary>
        public double Progress { get; set; }

        public TaskExecutionJobState JobState { get; set; }

        public Guid JobId { get; set; }

        public string Message { get; set; }

        public DateTime Time { get; set; }

        public ErrorInformation ErrorInfo { get; set; }

        public override string ToString()
        {
            return string.Format("{0} job {1}: {2} {3:0.###} {4}", Time.ToString("HH:mm:ss"), JobId, EventType, Progress,
                ErrorInfo != null ? JobState + " " + ErrorInfo.Message : JobState + " " + Message);
        }
    }

    public class ErrorInformation
    {
        public string Message { get; set; }

        public Exception Exception { get; set; }
    }
}

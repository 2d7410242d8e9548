using System.ComponentModel;
using GALDALOR.BRIX.TaskExecution;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    /// <summary>
    /// Event passed to subscribers when a property on the Job has changed.
    /// </summary>
    public class JobEvent : PropertyChangedEventArgs
    {
        /// <param name="propertyName">Name of the property changed.</param>
        /// <param name="executionEvent">If the job progress has changed, this object will contain further
        /// information. Will be null if anything else is changed.</param>
        /// <param name="job">The job to which this event is referring</param>
        internal JobEvent(string propertyName, TaskExecutionEvent executionEvent, WindAnalysisJob job) : base (propertyName)
        {
            ExecutionEvent = executionEvent;
            Job = job;
        }

        /// <summary>
        /// If the job progress has changed, this object will contain further
        /// information. Will be null if anything else is changed.
        /// </summary>
        public TaskExecutionEvent ExecutionEvent { get; private set; }

        /// <summary>
        /// The job to which this event is referring
        /// </summary>
        public WindAnalysisJob Job { get; private set; }

        /// <summary>
        /// Return either ExecutionEvent or a string describing the change.
        /// </summary>
        public override string ToString()
        {
            // A progress event describes itself; any other change is described by property name
            // and job id. This path requires Job to be non-null.
            if (ExecutionEvent != null)
            {
                return ExecutionEvent.ToString();
            }
            return string.Format("Property {0} on job {1} changed", PropertyName, Job.JobId);
        }
    }
}

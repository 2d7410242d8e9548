using GALDALOR.BRIX.TaskExecution;
using System;
using System.ComponentModel;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    /// <summary>
    /// Class to hold information about a BHawCJobEvent that occured during the processing of a JobList.
    /// </summary>
    public class BHawCJobEvent : PropertyChangedEventArgs
    {
        /// <summary>
        /// Creates an instance of the <see cref="BHawCJobEvent"/>
        /// </summary>
        /// <param name="propertyName">the name of the property that has changed.</param>
        /// <param name="executionEvent">The event details associated with this message</param>
        /// <param name="job">The build job associated with this event.</param>
        internal BHawCJobEvent(string propertyName, TaskExecutionEvent executionEvent, BHawCJob job) : base(propertyName)
        {
            // Both values are fixed at construction and exposed read-only.
            this.ExecutionEvent = executionEvent;
            this.Job = job;
        }

        /// <summary>
        /// The raw event attached to this build event
        /// </summary>
        public TaskExecutionEvent ExecutionEvent { get; private set; }

        /// <summary>
        /// The job associated with this event.
        /// </summary>
        public BHawCJob Job { get; private set; }

        /// <summary>
        /// The description of the build progress in the form of the event it represents.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The execution event's own text is preferred. Otherwise the property name and job id
            // are reported, which needs Job to be non-null.
            return ExecutionEvent != null ? ExecutionEvent.ToString() : String.Format("Property {0} on job {1} changed", PropertyName, Job.JobId);
        }
    }
}

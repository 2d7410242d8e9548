/*
 * Carries the status of one task, namely its execution state, a message and its progress, as
 * reported by the service.
 */
using System.Runtime.Serialization;
using System;

namespace GALDALOR.Sesam.Cloud.Service
{
    [DataContract]
    public class CloudTaskStatus
    {
        [DataMember]
        public Guid TaskId { get; set; }

        [DataMember]
        public ExecutionState State { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Progress (level of completion) of the current task
        /// </summary>
        [DataMember]
        public double Progress { get; set; }
    }

    /// <summary>
    /// Adds no members of its own; it is the type GetTaskStatusDetails returns.
    /// </summary>
    [DataContract]
    public class TaskStatusDetails : CloudTaskStatus
    {

    }
}

/*
 * Describes an event raised during application or task processing, with its kind, message and task
 * state. The constructor stamps the event with the current UTC time, which cannot be changed
 * afterwards.
 */
using System;
using System.ServiceModel;

namespace GALDALOR.Sesam.Cloud.Application
{
    public enum ApplicationEventType
    {
        StateChange,
        Info,
        Warning,
        Error,
        Progress,
        TaskStatus,
        DebugEvent,
        Other,
        Log,
        Standard,
        // The poller raises task states as Information, and the wind client applies them as Standard.
        Information = Standard
    }

    public class ApplicationEvent
    {
        public ApplicationEvent(ApplicationEventType eventType, string msg, Service.ExecutionState taskState)
        {
            this.Message = msg;
            this.EventType = eventType;
            this.TimeStamp = DateTime.UtcNow;
            this.TaskState = taskState;

        }

        // Properties
        public ApplicationEventType EventType { get; set; }

        public string Message { get; set; }

        public Service.ExecutionState TaskState { get; set; }

        /// <summary>
        /// Progress, TaskId and TaskDuration are not set by the constructor and keep their defaults
        /// (0, Guid.Empty, 0) until assigned.
        /// </summary>
        public double Progress { get; set; }

        public DateTime TimeStamp { get; private set; }

        public Guid TaskId { get; set; }

        public int TaskDuration { get; set; }
    }
}

/*
 * Defines the task payload exchanged with the cloud service and the execution states reported for
 * tasks. Each CloudTask gets a new TaskId when constructed, which also serves as its MessageId,
 * and equality and hashing combine user, id, executable and properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Cloud.Service
{
    public enum ExecutionState
    {
        /// <summary>
        /// Because None is -1, Created is 0 and each following member is one higher.
        /// </summary>
        None = -1,
        Created,
        Pending,
        Executing,
        Suspended,
        Completed,
        Faulting,
        Faulted,
        Aborting,
        Aborted,
        WorkerAssigned,
        Running,
        Warning,
        Error,
        Cancelling,
        Cancelled,
        Unknown,
        Finished,
        ScheduleFailed,
        Failed,
        ServiceUnavailable,
        // The service reports a task whose result is stored as Done; the clients map it as Completed.
        Done = Completed
    }

    [DataContract]
    [KnownType("KnownTypes")]
    public class CloudTask : PropertyContainer, IEquatable<CloudTask>
    {     
        public CloudTask()
        {
            // DataContractSerializer does not run this constructor, so a deserialized task keeps
            // the TaskId carried in the payload.
            TaskId = Guid.NewGuid();  
        }

        [DataMember]
        public Guid TaskId { get; set; }
        [DataMember]
        public string TaskName { get; set; }
        [DataMember]
        public Guid JobId { get; set; }
        [DataMember]
        public string ClientReference { get; set; }
        [DataMember]
        public Guid ParentId { get; set; }
        [DataMember]
        public string UserId { get; set; }
        [DataMember]
        public string UserContainerName { get; set; }
        [DataMember]
        public string ExecutableTask { get; set; }
        [DataMember]
        public TaskResult Result { get; set; }


        #region IEquatable<CloudTask> Members

        public bool Equals(CloudTask other)
        {
            // Properties count as equal when they are the same instance or hold equal items in the
            // same order. TaskName takes part here but not in GetHashCode, and equal tasks still
            // get equal hashes.
            return UserId == other.UserId &&
                TaskId == other.TaskId &&
                ExecutableTask == other.ExecutableTask &&
                TaskName == other.TaskName &&
                ( ReferenceEquals(Properties, other.Properties) ||  Properties.SequenceEqual(other.Properties));
        }

        public override bool Equals(object obj)
        {
            CloudTask ft = obj as CloudTask;
            return ft == null ? false : Equals(ft);
        }

        public override int GetHashCode()
        {
            // XOR of the property hashes does not depend on their order; with no properties the
            // value stays int.MinValue.
            int propertyHashCode = int.MinValue;
            foreach (var property in Properties)
                propertyHashCode ^= property.GetHashCode();

            return UserId.GetHashCode() ^
                TaskId.GetHashCode() ^
                ExecutableTask.GetHashCode() ^
                propertyHashCode;
        }

        /// <summary>
        /// Named by the KnownType attribute above; the serializer calls it to learn which
        /// subclasses may appear where a CloudTask is declared.
        /// </summary>
        public static IEnumerable<Type> KnownTypes()
        {
            yield return typeof(CloudTask);
            yield return typeof(CloudTaskGroup);
            yield return typeof(ParametricTask);
        }

        #endregion

        /// <summary>
        /// Message id for the messages to be sent with this CloudTask payload
        /// </summary>
        public override string MessageId
        {
            get { return TaskId.ToString(); }
        }
    }
}

/*
 * Describes a job as a user, an identifier, a service name and a collection of task groups, plus
 * the named properties it inherits from PropertyContainer. A new job gets a fresh identifier and
 * an empty group collection. Prepare pushes the job's identifiers and user down into each group
 * and its tasks, so groups and tasks must be added before it is called. Equality and hashing use
 * JobId, Groups and ServiceName, and MessageId is JobId as text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GALDALOR.Sesam.Cloud.Core.Azure;

namespace GALDALOR.Sesam.Cloud.Service
{
    [Serializable]
    [DataContract]
    public class CloudJob : PropertyContainer, IEquatable<CloudJob>
    {
        public CloudJob()
        {
            Groups = new ObservableCollection<CloudTaskGroup>();
            JobId = Guid.NewGuid();
        }

        #region Properties

        [DataMember]
        public string UserId {get; set;}

        [DataMember]
        public Guid JobId { get; set; }

        [DataMember]
        public string ClientReference {get; set;}

        [DataMember]
        public string Name {get; set;}

        [DataMember]
        public ObservableCollection<CloudTaskGroup> Groups { get; set; }

        [DataMember]
        public string ServiceName { get; set; }

        #endregion Properties

        #region Support for message queue

        public bool Equals(CloudJob other)
        {
            // Groups match if they are the same instance or equal element by element in order.
            // UserId, Name and ClientReference are ignored. This throws if other is null, or if
            // only one side's Groups is null.
            return JobId == other.JobId 
                && (Groups == other.Groups || Groups.SequenceEqual(other.Groups))
                && ServiceName == other.ServiceName;
        }

        public override bool Equals(object obj)
        {
            var otherJob = obj as CloudJob;
            return otherJob != null && Equals(otherJob);
        }


        /// <summary>
        /// Prepare the job for processing by ensuring that TaskGroups has valid TaskIds and UserIds, and that all Tasks also has valid JobIds, ParentIds and UserIds.
        /// </summary>
        public void Prepare()
        {
            foreach (var group in Groups)
            {
                group.JobId = JobId;
                group.ParentId = JobId;
                group.UserId = UserId;
                // An existing TaskId is kept, so calling Prepare again leaves group ids, and the
                // ParentIds of their tasks, unchanged.
                if(group.TaskId == Guid.Empty)
                    group.TaskId = Guid.NewGuid();

                foreach (var task in group.Tasks)
                {
                    task.JobId = JobId;
                    // Tasks point at their group rather than the job, so this must run after the
                    // group's TaskId has been ensured above.
                    task.ParentId = group.TaskId;
                    task.UserId = UserId;
                }
            }
        }


        public override int GetHashCode()
        {
            // XOR does not depend on order, so reordered groups hash the same; equal jobs still
            // get equal hashes. This throws if Groups or ServiceName is null.
            int t = Int32.MinValue;
            foreach (var group in Groups)
            {
                t ^= group.GetHashCode();
            }
            return JobId.GetHashCode() ^ t ^ ServiceName.GetHashCode();
        }

        #endregion Support for message queue

        public override string MessageId
        {
            get { return JobId.ToString(); }
        }
    }
}

/*
 * Reports a job's state, message, progress, per-task statuses, start and completion times and
 * total compute hours as a data contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GALDALOR.Sesam.Cloud.Service;

namespace GALDALOR.Sesam.Cloud.Service
{
    [DataContract]
    public class CloudJobStatus 
    {
        [DataMember]
        public Guid JobId { get; set; }

        /// <summary>
        /// This has no DataMember attribute, so the data contract serializer does not carry UserId.
        /// </summary>
        public string UserId {get; set;}

        [DataMember]
        public string ClientReference {get; set;}

        [DataMember]
        public string Name {get; set;}

        [DataMember]
        public ExecutionState JobState { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public double Progress { get; set; }

        [DataMember]
        public List<CloudTaskStatus> TaskStatus { get; set; }

        [DataMember]
        public string ServiceName {get; set;}

        [DataMember]
        public DateTime StartTime {get; set;}

        [DataMember]
        public DateTime CompletionTime {get; set;}

        [DataMember]
        public double TotalComputeHours {get; set;}
    }
}

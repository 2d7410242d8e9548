/*
 * A queueable message that carries the result sets and properties produced for a job, tagged with
 * the job's id and service name. Its MessageId is the result's own ResultId, not the JobId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GALDALOR.Sesam.Service.Model;

namespace GALDALOR.Sesam.Cloud.Service
{
    /// <summary>
    /// Job result from a job
    /// </summary>
    [DataContract]
    public class JobResult : QueueableMessage
    {
        [DataMember]
        public Guid ResultId { get; set; }

        [DataMember]
        public Guid JobId { get; set; }

        [DataMember]
        public string ServiceName { get; set; }

        [DataMember]
        public List<ResultSet> ResultSets { get; set; }

        [DataMember]
        public List<Property> Properties { get; set; }

        #region QueueableMessage interface

        public override string MessageId
        {
            get { return ResultId.ToString(); }
        }

        #endregion QueueableMessage interface
    }
}

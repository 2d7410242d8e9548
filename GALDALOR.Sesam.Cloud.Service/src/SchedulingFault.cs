using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Cloud.Service
{
    /// <summary>
    /// Describes why a job could not be scheduled.
    /// </summary>
    [DataContract]
    public class SchedulingFault
    {
        /// <summary>
        /// Additional info about failure.
        /// </summary>
        [DataMember]
        public string Info { get; set; }

        /// <summary>
        /// Vital infomration about fault.
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// For trouble shooting during development
        /// </summary>
        [DataMember]
        public string StackTrace { get; set; }
    }
}

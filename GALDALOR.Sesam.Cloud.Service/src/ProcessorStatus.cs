/*
 * Reports one processor's id, its lifecycle state and free-text status information as public data
 * contract fields.
 */
using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Cloud.Service
{
    [DataContract]
    public class ProcessorStatus
    {
        public enum State {Initializing, Idle, Processing, Faulted, Suspended, Terminated}

        [DataMember]
        public string ProcessorId;

        [DataMember]
        public State ProcessorState;

        [DataMember]
        public string StatusInfo;
    }
}

/*
 * Groups an endpoint URI, a container name and a shared-signature string into one serializable
 * data contract.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GALDALOR.Sesam.Cloud.Core.Azure;

namespace GALDALOR.Sesam.Cloud.Service.Data_Contracts
{
    [DataContract]
    public class ContainerSignature
    {
        [DataMember]
        public System.Uri Endpoint { get; set; }

        [DataMember]
        public string ContainerName { get; set; }

        [DataMember]
        public string SharedSignature { get; set; }
    }
}

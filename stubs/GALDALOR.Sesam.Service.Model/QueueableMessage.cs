// Stand-in for the maker's Sesam Service model (GALDALOR.Sesam.Service.Model): the base of the messages that
// GALDALOR.Sesam.Cloud.Service's jobs and results are, and that GALDALOR.Sesam.Cloud.Core.Azure's AzureQueue sends through a queue. Written from those callers.
using System;
using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Service.Model
{
    /// <summary>
    /// A message that can travel through a queue. One whose serialized form is too large for a queue message
    /// is kept in a blob; then only a copy with ContentIsBlobbed set and the blob's name in BlobReference is
    /// queued.
    /// </summary>
    public interface IQueueable
    {
        string MessageId { get; }

        bool ContentIsBlobbed { get; set; }

        string BlobReference { get; set; }
    }

    /// <summary>
    /// Base of the queueable data contracts. IsReference is true because PropertyContainer, a subclass, sets it,
    /// and a data contract must agree with its base on it.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public abstract class QueueableMessage : IQueueable
    {
        public abstract string MessageId { get; }

        [DataMember]
        public bool ContentIsBlobbed { get; set; }

        [DataMember]
        public string BlobReference { get; set; }
    }
}

/*
 * Describes a task's outcome as a state, a summary and a reference. ResultSet is a result that
 * groups part results under an id. KnownTypes lists the subclasses the data contract serializer
 * accepts wherever a TaskResult is declared, so a new subclass must be added there before it can
 * be sent in place of its base type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GALDALOR.Sesam.Cloud.Core.Azure;

namespace GALDALOR.Sesam.Cloud.Service
{
    [Serializable]
    [KnownType("KnownTypes")]
    [DataContract]
    public class TaskResult
    {
        public static IEnumerable<Type> KnownTypes()
        {
            yield return typeof(TaskResult);
            yield return typeof(TextTaskResult);
            yield return typeof(PropertiesTaskResult);
            yield return typeof(XmlTaskResult);
            yield return typeof(BinaryTaskResult);
            yield return typeof(ResultSet);
        }

        [DataMember]
        public ExecutionState State { get; set; }

        [DataMember]
        public string ResultSummary { get; set; }

        [DataMember]
        public string ResultReference { get; set; }
    }

    [DataContract]
    public class ResultSet : TaskResult
    {
        [DataMember]
        public string ResultSetId { get; set; }

        /// <summary>
        /// Part results are TaskResults, so they can themselves be ResultSets and nest to any
        /// depth.
        /// </summary>
        [DataMember]
        public List<TaskResult> PartResults { get; set; }
    }
}

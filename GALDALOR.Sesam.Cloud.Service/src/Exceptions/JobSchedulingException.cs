/*
 * An exception type for job scheduling failures, offering the usual Exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Cloud.Service.Exceptions
{
    public class JobSchedulingException : Exception
    {
        public JobSchedulingException()
        {
        }

        public JobSchedulingException(string message) : base(message)
        {
        }

        public JobSchedulingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used by runtime serialization to rebuild the exception from serialized data.
        /// </summary>
        protected JobSchedulingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

using System;
using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Cloud.Core.Azure.Helpers.Exceptions
{
    /// <summary>
    /// Handles exceptions thrown by accessing a configuration setting
    /// </summary>
    public class ConfigurationSettingAccessException : Exception
    {
        /// <summary>
        /// Instantiates the ConfigurationSettingAccessException
        /// </summary>
        public ConfigurationSettingAccessException()
        {
        }

        /// <summary>
        /// Instantiates the ConfigurationSettingAccessException with a detailed message
        /// </summary>
        /// <param name="message"></param>
        public ConfigurationSettingAccessException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Instantiates the ConfigurationSettingAccessException with a detailed message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public ConfigurationSettingAccessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        ///  Instantiates the ConfigurationSettingAccessException from serialized data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ConfigurationSettingAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

using System.Runtime.Serialization;
using System;
using GALDALOR.Sesam.Cloud.Core.Azure;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace GALDALOR.Sesam.Cloud.Service
{
    [DataContract]
    public class TextTaskResult : TaskResult
    {
        [DataMember]
        public string ResultText { get; set; }
    }

    /// <summary>
    /// The lookup table is built once from ResultProperties, so items added to the collection later
    /// are not seen by HasProperty or the indexer.
    /// </summary>
    [DataContract]
    public class PropertiesTaskResult : TaskResult
    {
        //for lookup of properties
        private Dictionary<string, Property> propertyTable;

        public PropertiesTaskResult()
        {
            ResultProperties = new ObservableCollection<Property>();
        }

        [DataMember]
        public ObservableCollection<Property> ResultProperties { get; set; }

        /// <summary>
        /// Checks the property lookup table for a property with the given name.
        /// The table is built from the ResultProperties collection on first use.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            if (propertyTable == null)
                InitializePropertyTable();
            return propertyTable.ContainsKey(propertyName);
        }

        /// <summary>
        /// Returns the value of the named property cast to the requested type.
        /// Throws if the result has no property with that name.
        /// </summary>
        public T GetProperty<T>(string propertyName)
        {
            // Casts with an unboxing cast, so a boxed int read as double throws
            // InvalidCastException.
            if (!HasProperty(propertyName))
            {
                string message = String.Format("The result has no property with name {0}",propertyName);
                throw new ApplicationException(message);
            }

            var property = this[propertyName];
            return (T)property.Value;
        }



        /// <summary>
        /// The indexer for the Task properties. Uses a lookup table for speedier lookups
        /// </summary>
        public Property this[string propertyName]
        {
            get
            {
                if (propertyTable == null)
                {
                    InitializePropertyTable();
                }
                // Missing names give null here, while GetProperty throws instead.
                if (propertyTable.ContainsKey(propertyName))
                {
                    return propertyTable[propertyName];
                }
                return null;
            }
            set
            {
                if (propertyTable == null)
                {
                    InitializePropertyTable();
                }
                if (propertyTable.ContainsKey(propertyName))
                {
                    // Writes go only to the lookup table and never reach ResultProperties, so they
                    // are not serialized.
                    propertyTable[propertyName] = value;
                }
                else
                {
                    propertyTable.Add(propertyName, value);
                }
            }
        }

        //creates the internal property lookup table if needed
        private void InitializePropertyTable()
        {
            // Duplicate property names make ToDictionary throw, and so does a null
            // ResultProperties, which can occur after deserialization since the constructor is
            // skipped.
            propertyTable = ResultProperties.ToDictionary(v => v.Name);
        }

    }

    [DataContract]
    public class XmlTaskResult : TaskResult
    {
        [DataMember]
        public XmlElement ResultAsXml { get; set; }

    }

    [DataContract]
    public class BinaryTaskResult : TaskResult

    {
        [DataMember]
        public byte[] ResultAsBytes { get; set; }

        public T GetResultObject<T>()
            where T : new()
        {
            // With no bytes, returns default(T), which is null for reference types.
            if (ResultAsBytes == null)
                return default(T);
            SerializationHelper<T> serializer = new SerializationHelper<T>();
            return serializer.DeSerialize(ResultAsBytes);
        }

        // generic method for returning results back
        public void SetResultObject<T>(T o)
            where T : new()
        {
            SerializationHelper<T> serializer = new SerializationHelper<T>();
            ResultAsBytes = serializer.Serialize(o);
        }

    }
}

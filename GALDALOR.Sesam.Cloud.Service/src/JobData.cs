/*
 * Carries an arbitrary payload object inside a data contract as XML. Just before serialization,
 * the payload is XML-serialized using its runtime type and kept as an element, with that type's
 * full name stored beside it. On the receiving side, the first read of Data resolves the name
 * through TypeLookup and turns the element back into an object. Payload types must therefore be
 * XML-serializable and resolvable by that lookup.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using GALDALOR.Sesam.Cloud.Core.Azure;

namespace GALDALOR.Sesam.Cloud.Service
{
    [DataContract]
    public class JobData
    {
        #region database fields
        [DataMember]
        public int JobDataId {get; set;}
        #endregion database

        [DataMember]
        private XmlElement _serializedData;

        private object _data;
        
        [DataMember]
        private string _typeId;
        
        public object Data
        {
		get 
		{
		    // If the type cannot be resolved, _data stays null, and every later read tries again.
		    if(_data == null && _serializedData != null)
		        DeserializeData();

		    return _data;
		}
		set 
		{
			_data = value;
		    // Assigning null throws here, because the type name is read from the value itself.
		    _typeId = _data.GetType().FullName;
		}
        }

        /// <summary>
        /// Serialize data to a Xml-does that is serializable.
        /// </summary>
        /// <param name="streamingContext"></param>
        [OnSerializing]
        private void OnSerializing(StreamingContext streamingContext)
        {
            // When no object is held, for example a received payload that was never read, the
            // element already stored is kept and sent unchanged.
            if (_data != null)
            {
                Stream stream = new MemoryStream();
                XmlSerializer serializer = new XmlSerializer(_data.GetType());
                serializer.Serialize(stream, _data);

                // The stream is rewound so the XmlDocument reads the XML that was just written.
                stream.Seek(0, SeekOrigin.Begin);
                XmlDocument doc = new XmlDocument();
                doc.Load(stream);
                stream.Close();
                _serializedData = doc.DocumentElement;
            }
        }
	
        [OnDeserialized]
        private void OnDeserialized(StreamingContext streamingContext)
        {
        }

        /// <summary>
        /// Deserialize the Xml-doc to a real data object.
        /// </summary>
        private void DeserializeData()
        {
            if (_serializedData != null)
            {
                // An unknown type name leaves Data returning null instead of throwing.
                Type dataType = TypeLookup.GetType(_typeId);
                if (dataType != null)
                {
                    Stream stream = new MemoryStream();
                    XmlWriter writer = XmlWriter.Create(stream);
                    _serializedData.WriteTo(writer);
                    writer.Close();
                    stream.Seek(0, SeekOrigin.Begin);
                    XmlSerializer serializer = new XmlSerializer(dataType);
                    _data = serializer.Deserialize(stream);
                    stream.Close();
                }
            }
        }
    }
}

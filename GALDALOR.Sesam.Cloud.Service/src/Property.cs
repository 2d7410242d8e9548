/*
 * A named value whose payload crosses data contract serialization as an XML element plus the
 * payload's type name, the same scheme JobData uses. The value is XML-serialized just before the
 * property is serialized and rebuilt lazily on the first read of Value. Equality and hashing
 * depend on the name, the type name and that element, so they only reflect the value after a
 * serialization pass has produced the element.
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
    public class Property : IEquatable<Property>
    {
        #region persisted fields

        [DataMember]
        public string Name { get; set; }

        #endregion persisted fields

        #region serialized data Type and Value

        private object _data;

        [DataMember]
        private string _typeId;

        [DataMember]
        private XmlElement _serializedData;

        public object Value
        {
            get 
            {
                // If the stored type name cannot be resolved, Value stays null and later reads
                // retry.
                if (_data == null && _serializedData != null)
                    DeserializeData();

                return _data;
            }
            set
            {
                _data = value;
                // Assigning null throws. A new value does not clear _serializedData, so until the
                // next serialization, Equals and GetHashCode still see the old element.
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
            // When no object is held, the received element is kept, so a property passed on
            // without reading Value forwards its XML unchanged.
            if (_data != null)
            {
                Stream stream = new MemoryStream();
                XmlSerializer serializer = new XmlSerializer(_data.GetType());
                serializer.Serialize(stream, _data);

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
        /// Deserialize the Xml-doc to a real Value object.
        /// </summary>
        private void DeserializeData()
        {
            if (_serializedData != null)
            {
                // An unknown type name makes Value return null instead of throwing.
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

        #endregion serialized data Type and Value

        #region support for update propagation

        public bool Equals(Property other)
        {
            // XmlElement does not override equality, so elements match only when they are the same
            // instance or both null. Identical XML in separate objects counts as different. This
            // throws if other is null.
            return Name == other.Name 
                && _typeId == other._typeId 
                && _serializedData == other._serializedData;
        }

        public override bool Equals(object obj)
        {
            var p = obj as Property;
            return p != null && Equals(p);
        }

        /// <summary>
        /// Throws if Name or the type id is null. A property that was set but never serialized has
        /// no XML element yet, which adds nothing to the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode() ^ _typeId.GetHashCode() ^ (_serializedData != null ? _serializedData.GetHashCode() : 0);
        }

        #endregion support for update propagation
    }
}

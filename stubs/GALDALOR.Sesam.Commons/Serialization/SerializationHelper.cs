// Stand-in for the maker's Sesam commons library (GALDALOR.Sesam.Commons.Serialization
// .SerializationHelper<T>): an object to and from the bytes of a DataContractSerializer, with the
// known types members declared as a base type need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Commons.Serialization
{
    public class SerializationHelper<T> where T : new()
    {
        private readonly IEnumerable<Type> _knownTypes;

        public SerializationHelper()
        {
            _knownTypes = new Type[0];
        }

        public SerializationHelper(IEnumerable<Type> knownTypes)
        {
            _knownTypes = knownTypes;
        }

        public byte[] Serialize(T o)
        {
            var serializer = new DataContractSerializer(typeof(T), _knownTypes);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, o);
                return stream.ToArray();
            }
        }

        public T Deserialize(byte[] serializedObject)
        {
            var serializer = new DataContractSerializer(typeof(T), _knownTypes);
            using (var stream = new MemoryStream(serializedObject))
            {
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}

/*
 * Converts a T to bytes with DataContractSerializer and back again. An optional list of extra
 * known types is handed to a new serializer built on each call, so an instance holds only that
 * type list.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
    public class SerializationHelper<T> where T:new()
    {
        private readonly System.Collections.Generic.IEnumerable<Type> _knownTypes;

        public SerializationHelper()
        {
            _knownTypes = new Type[0];
        }

        /// <summary>
        /// The sequence is stored as given and is passed again on every Serialize and DeSerialize
        /// call.
        /// </summary>
        public SerializationHelper(System.Collections.Generic.IEnumerable<Type> knownSerializableTypes)
        {
            _knownTypes = knownSerializableTypes;
        }

        public byte[] Serialize(T o)
        {
            var byteArr = default(byte[]);
            var sz = new DataContractSerializer(typeof(T), _knownTypes);
            using (var ms = new MemoryStream())
            {
                sz.WriteObject(ms, o);
                ms.Seek(0, SeekOrigin.Begin);
                byteArr = ms.ToArray();
            }

            return byteArr;
        }

        public T DeSerialize(byte[] serializedObject)
        {
            var o = default(T);
            var sz = new DataContractSerializer(typeof(T), _knownTypes);
            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    // The input bytes are copied into the stream, which is then rewound to the
                    // start, because ReadObject reads from the current position.
                    bw.Write(serializedObject);
                    ms.Seek(0, SeekOrigin.Begin);
                    o = (T)sz.ReadObject(ms);
                }
            }

            return o;
        }
    }
}

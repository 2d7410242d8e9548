/*
 * Writes an object of the generic class type to an XML file and reads it back from a file or an
 * XML node, using XmlSerializer. One static serializer for the type is shared by the file writer
 * and the stream reader. Reading from a node builds a new serializer on each call.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SesamWindModel
{
    /// <summary>
    /// Generic class that sets up XmlSerializer and serializes objects.
    /// </summary>
    public class Serialization<Type> where Type : class
    {
        /// <summary>
        /// Built once for each closed generic type and reused by every call that has no custom
        /// root.
        /// </summary>
        static XmlSerializer serializer = new XmlSerializer(typeof(Type));

        /// <summary>
        /// Serialize the specified item to the specified file name
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="fileName">Name of the file.</param>
        public static void Serialize(Type item, string fileName)
        {
            // FileMode.Create replaces any existing file's contents.
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                serializer.Serialize(stream, item);
            }
        }

        public static Type Deserialize(string xmlFileName)
        {
            Type result = default(Type);
            using (System.IO.FileStream fileStream = new System.IO.FileStream(xmlFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                result = Deserialize(fileStream);
            }
            return result;
        }

        public static Type Deserialize(XmlNode xmlNode)
        {

            try
            {
                XmlRootAttribute xRoot = new XmlRootAttribute();
                // Taking the root name from the node lets an element whose name differs from the
                // type's default root still deserialize.
                xRoot.ElementName = xmlNode.Name;
                return Deserialize(xmlNode, new XmlSerializer(typeof(Type), xRoot));
            }
            catch (Exception)
            {
                // If that attempt throws, it retries with the type's default root mapping, and any
                // exception from this retry reaches the caller.
                return Deserialize(xmlNode, new XmlSerializer(typeof(Type)));
            }
        }

        public static Type Deserialize(XmlNode xmlNode, XmlSerializer xmlSerializer)
        {
            Type result;
            // The `as` cast gives null instead of throwing when the result is not of the requested
            // type.
            result = xmlSerializer.Deserialize(new XmlNodeReader(xmlNode)) as Type;
            return result;
        }

        private static Type Deserialize(System.IO.Stream stream)
        {
            Type result = serializer.Deserialize(stream) as Type;
            return result;
        }
    }
}

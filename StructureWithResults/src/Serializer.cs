using System.IO;
using System.Xml.Serialization;

namespace StructureWithResults
{
    /// <summary>
    /// Writes a StructureWithResults model to an XML file and reads it back.
    /// </summary>
    public static class Serializer
    {
        public static bool SerializeStructure(StructureWithResults model, string file)
        {
            var serializer = new XmlSerializer(typeof(StructureWithResults));
            using (var writer = new StreamWriter(file))
            {
                serializer.Serialize(writer, model);
            }
            return true;
        }

        public static StructureWithResults Deserialize(string file)
        {
            var serializer = new XmlSerializer(typeof(StructureWithResults));
            using (var reader = new StreamReader(file))
            {
                return (StructureWithResults)serializer.Deserialize(reader);
            }
        }
    }
}

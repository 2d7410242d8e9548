/*
 * Writes string lists to text files and checks a StructureWithResults model before conversion.
 */
using System.Collections.Generic;
using System.IO;
using GALDALOR.Sesam.Commons.ElementModel;
using StructureWithResults;

namespace BladedProjectFile
{
    public static class Writer
    {
        public static void ToFile(string file, List<string> linesToWrite)
        {
            // The false argument truncates an existing file instead of appending, and the using
            // block flushes and closes it even if a write throws; an empty list leaves an empty
            // file.
            using (StreamWriter fileOut = new StreamWriter(file, false))
            {
                foreach (string line in linesToWrite)
                {
                    fileOut.WriteLine(line);
                }
            }
        }
        
        /// <summary>
        /// Checks that the model exists and has beams and nodes.
        /// </summary>
        /// <param name="model"></param>
        public static bool CanConvert(StructureWithResults.StructureWithResults model)
        {
            // Only null references are rejected; the contents of Beam and Node are not inspected.
            if (model == null)
            {
                return false;
            }

            if (model.Beam == null)
            {
                return false;
            }

            if (model.Node == null)
            {
                return false;
            }
            return true;
        }

        

        
    }
}

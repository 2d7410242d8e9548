using System;
using System.IO;
using System.Reflection;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    public partial class FrameworkTask
    {
        /// <summary>
        /// Converts the result input file (StructureWithResults XML in the project folder) into a
        /// SIN file of the same name in the working directory, so Framework reads it as it reads a
        /// Sestra result. For example "Tower_R1.xml" gives "Tower_R1.SIN".
        /// </summary>
        private static void ConvertFromXmlToSinAndCopyToWorkspaceFolder(string projectDirectory, string resultInputFile, string workingDirectory)
        {
            string xmlFile = Path.Combine(projectDirectory, resultInputFile);
            string sinFile = Path.Combine(workingDirectory, Path.GetFileNameWithoutExtension(resultInputFile) + ".SIN");
            Log.DebugFormat("{0} {1} -> {2}", MethodBase.GetCurrentMethod(), xmlFile, sinFile);

            if (!StructureWithResultsToSin.Converter.Convert(xmlFile, sinFile))
            {
                throw new ApplicationException(string.Format("Could not convert {0} to {1}", xmlFile, sinFile));
            }
        }
    }
}

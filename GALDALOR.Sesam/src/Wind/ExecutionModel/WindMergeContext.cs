/*
 * Holds the settings for the merge step: the output file prefix, the id of the node that receives
 * the wind forces, the time increment and the FEM file number, plus a private link back to the
 * owning load case.
 */
using GALDALOR.Sesam.ExecutionModel;

namespace GALDALOR.Sesam.Wind.ExecutionModel
{
    /// <summary>
    /// Execution-specific data for the Wind Merger.
    /// </summary>
    public class WindMergeContext : SesamWindExecutableContext
    {
        /// <summary>
        /// This is private, so XmlSerializer skips it; an instance built by the parameterless
        /// constructor has no load case.
        /// </summary>
        private SesamWindLoadcase LoadCase { get; set; }

        public WindMergeContext()
        { 

        }

        public WindMergeContext(SesamWindLoadcase lc)
        {
            LoadCase = lc;
        }

        public string FilePrefix { get; set; }
        
        public int IdOfNodeWhereWindForcesShallBeApplied { get; set; }

        public double TimeIncrement { get; set; }

        public int FemFileNumber { get; set; }
    }
}

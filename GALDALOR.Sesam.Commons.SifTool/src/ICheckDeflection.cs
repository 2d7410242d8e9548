using System.Collections.Generic;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Interface allowing for the inclusion of additional methods into the Deflection check tool.
    /// </summary>
    public interface ICheckDeflection
    {
        /// <summary>
        /// List of superelement references
        /// </summary>
        List<int> SuperElementReferences { get; }

        /// <summary>
        /// tolerance plays the same role as tol in IBasicSIFTool.BuildTargetNodeSet.
        /// </summary>
        bool BuildTargetNodeSet(int superElementReference, ComparablePoint p1, ComparablePoint p2,
                                ComparableVector direction, double tolerance);

        /// <summary>
        /// Gets a list of external result cases and their names. The load names are taken from either load cases
        /// or combined load cases. Each superelement maintains its own unique list of external result cases.
        /// </summary>
        List<ExternalResultData> GetResultCaseNames(int superElementReference);

        /// <summary>
        /// The deflection along direction for the given result case is returned in dz.
        /// </summary>
        void GetDeflections(int superElementReference,
                            ExternalResultData externalResultData, ComparableVector direction, out double dz);

        /// <summary>
        /// Closes the results database.
        /// </summary>
        void CloseDataBase();

        /// <summary>
        /// Initiates timing.
        /// </summary>
        void InitiateTiming();

        /// <summary>
        /// Prints timing.
        /// </summary>
        /// <param name="anSw">A stream writer object</param>
        void PrintTimingResults(StreamWriter anSw);
    }
}

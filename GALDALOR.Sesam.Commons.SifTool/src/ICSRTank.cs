using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Interface allowing for the inclusion of additional methods into the CSR tank check tool.
    /// </summary>
    public interface ICSRTank
    {
        /// <summary>
        /// List of superelement references
        /// </summary>
        List<int> SuperElementReferences { get; }

        /// <summary>
        /// Gets a list of external result cases and their names. The load names are taken from either load cases
        /// or combined load cases. Each superelement maintains its own unique list of external result cases.
        /// </summary>
        List<ExternalResultData> GetResultCaseNames(int superElementReference);

        /// <summary>
        /// For a given superelement, gets a mapping of element names e.g. pipe to a container SetReferences that holds the 
        /// external element numbers
        /// </summary>
        SortedDictionary<string, TextSet> GetElementGroups(int superElementReference);

        /// <summary>
        /// For a given superelement, gets a mapping of external to internal element numbers
        /// </summary>
        SortedDictionary<int, int> GetInternal2ExternalElementNumberMap(
            int superElementReference);

        /// <summary>
        /// For a given superelement, gets a mapping of external to internal element numbers
        /// </summary>
        SortedDictionary<int, int> GetExternal2InternalElementNumberMap(
            int superElementReference);

        /// <summary>
        /// For a given superelement and the elementNumber= internal element number, returns the ResultElement which contains information
        /// of the element's internal number, element type, its nodes numbers (internal), and a collection of the element's nodes coordinates (PointN(x, y, z).
        /// </summary>
        ResultElement GetElement(int superElementReference, int elementNumber);

        /// <summary>
        /// For a given superelement and the elementNumber = internal element number, returns the ElementResult which contains the element's internal number and 
        /// the element's vonmises and principal stress values, arranged in a 64x10 array.
        /// </summary>
        ElementResult GetElementResult(int superElementReference,
            ExternalResultData externalResultData,
            int elementNumber);
    }
}

using System;
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Service Interface for a simple API to access the SIN/SES file
    /// Implementation is unsafe so objects can have multiple readers.
    /// </summary>
    public interface IGeneralResultFileReader : IDisposable
    {
        /// <summary>
        /// This returns the super element information noted the last time the read pointer was set. If it 
        /// is null, then the user must read the superelement structure for the first time by calling GetAllSuperElements()
        /// </summary>
        /// <returns>Superelement structure 'SuperElementData'</returns>
        SuperElementData GetCurrentSuperElement();
         
        /// <summary>
        /// This method has to be called in order to set the current read pointer to a specific superelement
        /// </summary>
        /// <param name="superElement">SuperElement where the read pointer has to point to e.g. at a result step for
        /// two superelements, the read pointer may be at the first result step of the first superelement</param>
        void SetCurrentSuperElement(SuperElementData superElement);
        
        /// <summary>
        /// Gathers all meta-data about super elements in the file
        /// </summary>
        /// <returns>Dictionary of the data arranged by Superelement id</returns>
        SortedDictionary<int, SuperElementData> GetAllSuperElements();

        /// <summary>
        /// Returns all the specified SetNames from the last read superelement (parsing a given .sin file)
        /// </summary>
        /// <returns>Dictionary of Internal set ID to set name</returns>
        Dictionary<int, string> GetSetNames();

        /// <summary>
        /// Returns all internal element id's corresponding to a given set
        /// </summary>
        /// <param name="setId">Takes the internal id of the set passed in.</param>
        /// <returns>list of Internal ids corresponding to that set id.</returns>
        List<int> GetSetElements(int setId);

        /// <summary>
        /// Calculates the outer most cartesian box of a given set 
        /// </summary>
        /// <param name="setId">a given set id</param>
        /// <param name="minX">output value of the element set, i.e. the minimum x-value</param>
        /// <param name="minY">output value of the element set, i.e. the minimum y-value</param>
        /// <param name="minZ">output value of the element set, i.e. the minimum z-value</param>
        /// <param name="maxX">output value of the element set, i.e. the maximum x-value</param>
        /// <param name="maxY">output value of the element set, i.e. the maximum y-value</param>
        /// <param name="maxZ">output value of the element set, i.e. the maximum z-value</param>
        void GetSetBoundary(int setId, out double minX, out double minY, out double minZ,
            out double maxX, out double maxY, out double maxZ);

        /// <summary>
        /// Returns a list of result case names corresponding to the results that exist in a given SIN/SES file. 
        /// </summary>
        /// <returns>Result case names corresponding to results in a .SIN/.SES file.</returns>
        Dictionary<int, string> GetResultCaseNames();

        /// <summary>
        /// Knowing the element internal id, it identifies the corresponding element type.
        /// </summary>
        /// <param name="internalElementId">internal id of the element</param>
        /// <returns>Finite element type id</returns>
        int GetElementType(int internalElementId);

        /// <summary>
        /// Knowing the element internal id, it identifies the corresponding number of nodes and an array of the external nodes id's.
        /// </summary>
        /// <param name="internalElementId">internal id of the element</param>
        List<ModelNode> GetElementNodes(int internalElementId);

        /// <summary>
        /// Helps us to convert from an element internal id to an element external id.
        /// </summary>
        /// <param name="internalElementId">internal id of the element</param>
        /// <returns>external id of the element</returns>
        int GetExternalFromInternalElementId(int internalElementId);

        /// <summary>
        /// Helps us to convert from external id to internal id.
        /// </summary>
        /// <param name="externalElementId">external id of the element</param>
        /// <returns>internal id of the element</returns>
        int GetInternalFromExternalElementId(int externalElementId);

        /// <summary>
        /// Returns material section information corresponding to a given element.
        /// </summary>
        /// <param name="internalElementId">internal id of the element.</param>
        /// <param name="thickness">Shell element thickness</param>
        /// <param name="yield">yield stress</param>
        /// <param name="elasticEModule">elastic modulus</param>
        void GetElementMaterial(int internalElementId, out double thickness, out double yield, 
            out double elasticEModule);

        /// <summary>
        /// Returns the gauss point stress values given an element id and load number.  
        /// </summary>
        /// <param name="internalElementId">internal id of the element</param>
        /// <param name="loadId">load number</param>
        /// <param name="sigmaX">stress in X</param>
        /// <param name="sigmaY">stress in Y</param>
        /// <param name="tau">stress in X-Y direction.</param>
        /// <param name="vonMises">At the center of the element sections</param>
        void GetElementCenterStress(int internalElementId, int loadId,
                                    out double sigmaX, out double sigmaY, out double tau, out double vonMises);

        /// <summary>
        /// Returns surface pressure for a given element and a given load.
        /// </summary>
        /// <param name="internalElementId">internal id of the element</param>
        /// <param name="loadCaseId">load for the given id.</param>
        /// <returns>pressure acting on the element</returns>
        double GetElementSurfacePressure(int internalElementId, int loadCaseId);

        /// <summary>
        /// Returns a dictionary of the surface pressures, arranged in terms of the element's external id's and list of loads.
        /// </summary>
        /// <param name="internalElementIds">Internal ids of the element.</param>
        /// <param name="loadCaseIds">Load cases</param>
        /// <returns>Unit pressure for the given load cases</returns>
        Dictionary<int, List<double>> GetElementSurfacePressures(
            List<int> internalElementIds, List<int> loadCaseIds);

        /// <summary>
        /// Returns a list of the beam section name.
        /// </summary>
        /// <returns>Beam section name</returns>
        List<string> GetBeamSectionCardNames();

        /// <summary>
        /// Gets a dictionary of the beam sections (internal beam section id, and beam section structure), 
        /// arranged in terms of the internal element id.
        /// </summary>
        /// <param name="internalElementId">internal id of the element</param>
        /// <returns>key is the element internal id and the value is the beam section</returns>
        BasicBeamSection GetBeamSection(int internalElementId);

        /// <summary>
        /// Gets a dictionary of the beam sections (internal beam section id, and beam section structure), 
        /// arranged in terms of the internal element id.
        /// </summary>
        /// <param name="internalElementIds">List of internal Ids of the xfetoozpk elements.</param>
        /// <param name="elementToGeoNoMapping">Mapping from result element id to the geometry id.</param>
        /// <returns>Dictionary keyed by element internal id and value is the beam section.</returns>
        Dictionary<int, BasicBeamSection> GetBeamSections(List<int> internalElementIds,
                                                          out Dictionary<int, int> elementToGeoNoMapping);

        /// <summary>
        /// Returns the beam section properties corresponding to a beam element. 
        /// </summary>
        /// <param name="internalElementId">internal id of the element</param>
        /// <param name="area">Area of the cross-section</param>
        /// <param name="sectModWx">Section modulus around third principal axis for bending in plane [2,3]</param>
        /// <param name="sectModWy">Section modulus around second principal axis for bending in plane [3,1]</param>
        /// <param name="sectModWz">Section modulus around first principal axis for bending in plane [1,2]</param>
        /// <param name="staticAreaSy">Static area about axis two</param>
        /// <param name="staticAreaSz">Static area about axis three</param>
        void GetBeamSectionProperties(int internalElementId, out double area,
                                      out double sectModWx, out double sectModWy, out double sectModWz,
                                      out double staticAreaSy, out double staticAreaSz);

        /// <summary>
        /// For a given element id and a load id, it will return arrays of the stress results, arranged in terms of their
        /// cross-section locations (multiples of xfetoozpk/xfetope, where the 'a' card for xfetoozpk/kfetopr is divided 
        /// into 11 parts).
        /// </summary>
        /// <param name="internalElementId">internal id of the element</param>
        /// <param name="loadId">Load case</param>
        /// <param name="sigxxArray">Max stress in X, i.e. Axial Stress</param>
        /// <param name="sigbyxArray">Bending stress at XY for point1, point2 cross-sections location.</param>
        /// <param name="sigbzxArray">Bending stress at XZ for point1, point2 cross-sections location.</param>
        /// <param name="tauTxArray">Bending stress from Y and Z</param>
        /// <param name="tauxyArray">Shear stress at XY for point1, point2 cross-sections location.</param>
        /// <param name="tauxzArray">Shear stress at XZ for point1, point2 cross-sections location.</param>
        /// <param name="vonMisesArray">VonMises stress at specified cross-sections location.</param>
        void GetBeamElementStress(int internalElementId, int loadId,
                                  out double[] sigxxArray, out double[] sigbyxArray, 
                                  out double[] sigbzxArray, out double[] tauTxArray,
                                  out double[] tauxyArray, out double[] tauxzArray,
                                  out double[] vonMisesArray);
    }
}

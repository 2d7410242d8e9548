using System;
using System.Collections.Generic;
 
/// <summary>
/// This is the Implementation of the interface WindInterface for the Simple Search Tool that does not cosider any Wind Speicific Hot Spot. This class replaces the ARSSIFWind during the early Phase of the wind creation.
/// </summary>
namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Placeholder search tool: every lookup throws NotSupportedException. Callers must use it only
    /// where no node lookup is made.
    /// </summary>
    public class WindSearchTool:IWindSearch
    {
        /// <summary>
        /// Initializes the shared library state through WindToolGlobals. Call this before any
        /// database work.
        /// </summary>
        public static void Init()
        {
            WindToolGlobals.InitializeSiftool();
        }
        #region Implementation of WindIInterface
 
        int IWindSearch.GetInternalNodeNumber(int externalNodeNumber)
        {
            throw new NotSupportedException();
        }

        int IWindSearch.GetInternalNodeNumber(ComparablePoint point)
        {
            throw new NotSupportedException();
        }

        string IWindSearch.GetNodeName(int externalNodeNumber)
        {
            throw new NotSupportedException();
        }

        string IWindSearch.GetNodeName(ComparablePoint point)
        {
            throw new NotSupportedException();
        }
        #endregion
    }


          // GetRVFATDAM is a map , i sthe key  reference to external road vesse , RVResults01, load combinaiton, and value contains A and M of the finite element cards.
        // the key in this map is ReferenceToExternalRoadVessel , LoadCombinationToken
        // value is an array of 2 doubles {A, M}

    public class WindExtensionTool : IWindExtension
    {
        private HandlingFrameworkResultData _HandlingFrameworkResultData;

        // It is assumed that SIFTool db is already created path  
        public WindExtensionTool(string path,  string name)
        {
             // Opening happens in the constructor, so a failure there leaves no usable instance.
             // Close it through CloseFrameworkResultDB.
             _HandlingFrameworkResultData = new HandlingFrameworkResultData();
          _HandlingFrameworkResultData.OpenFrameworkResultDB(path , name); 
        }
        #region Implementation of IWindExtension

        public static void Init()
        {
            WindToolGlobals.InitializeSiftool();
        }

        /// <summary>
        /// The output path must be assigned before InitializeSiftool, since initialization reads it
        /// from WindToolGlobals.
        /// </summary>
        public static void InitWithName(string OutPutFilePathAndName)
        {
            WindToolGlobals.OutPutFilePathAndName = OutPutFilePathAndName; 
            WindToolGlobals.InitializeSiftool();
        }


        void IWindExtension.CloseFrameworkResultDB()
        {
            _HandlingFrameworkResultData.CloseFrameworkResultDB();
        }
        /// <summary>
        /// A is saved in 1For results, M is the twice the Axial DAM
        /// Axial DAM is hard coded and divided by 2 because each Band results 
        /// key contains 1. externalRoadVEsselRank, 2. LoadCombinationToken
        /// double[] value  {A,M}
        /// <returns> A Map that containes {externalRoadVEsselRank, LoadCombinationToken} as a Key  {A,M} as a value</returns>

        Dictionary<ComparablePair<int>, Double[]> IWindExtension.GetRVFATDAM()
        {
           // Key is {externalRoadVesselRank, LoadCombinationToken}. Value is {A, M}.
           return _HandlingFrameworkResultData.GetRVFatDamCards(); 
        }

        /// <summary>

        /// <returns> A Map that containes {externalNodeNumber} as a Key  strings a list of loadcombintion strings and The 
        /// first element of the list is the A </returns>

        Dictionary<int, List<string>> IWindExtension.GetTDFATDAM()
        {
           // Key is the external node number. In each list, the first string is A and the rest are
           // load combination strings.
           return _HandlingFrameworkResultData.GetTDFatDamCards();
        }

        #endregion
    }
}

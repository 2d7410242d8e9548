/*
 * Coordinates the SIF tool work for wind load generation and fatigue results by handing paths and
 * a FEM unit number to helper objects. The constructors or the properties supply the output, FEM
 * and SIN locations. IWind.Initialize starts the SIF tool and records the FEM unit number that the
 * later FEM/SIN transfer calls use, so it has to run before them. The BNLOAD and BELOAD1 readers,
 * the node-map helper and the framework result handler are each created on first use and then
 * reused. If the framework result database was never opened, the framework-related members do
 * nothing or return empty dictionaries.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// This is the Implementation of the interface IWind. It is used to read and write fatigue results to a given fem file and for the load combination generation.
/// </summary>
namespace GALDALOR.Sesam.Commons.SifTool
{
    public class ARSSIFToolWind : IWind, IWindExtension, IWindSearch
    {
        /// <summary>
        /// Fixed count passed to InitializeSIFTool as the number of databases to open.
        /// </summary>
        private const int _NumberOfSIFDataBasesToOpen = 2;
        private string _OutPutFilePathAndName;
        private string _FemFileName;
        private string _FemFileLocationPath;
        private string _SinFileLocationPath;
         /// <summary>
         /// Unit number used for every FEM transfer; IWind.Initialize overwrites any value set
         /// through the property.
         /// </summary>
         private int _FEMFileFirstUnitNumber;
        private InitializeSIFTool anInitializeSIFTool;
        private SIFToolInputOutput aSIFToolInputOutput;
        /// <summary>
        /// Created on the first ReadBNLOAD call and kept, so any read position it holds carries
        /// over to later calls.
        /// </summary>
        private ReadDataFromSIFToolDB<BNLoad> aReadDataFromSIFToolDBBNLOAD;
        private ReadDataFromSIFToolDB<BELoad1> aReadDataFromSIFToolDBBELOAD1;
        private HandlingFrameworkResultData aHandlingFrameworkResultData;
          /// <summary>
          /// Shared by all four IWindSearch members; each of its maps is built only when a lookup
          /// first needs it.
          /// </summary>
          private InternalExternalNodeMaps anInternalExternalNodeMaps;

        #region "Public Properties"
        /// <summary>
        /// Path and Name where the results are moved to.
        /// Property is used in the  InitializeSIFTool class
        /// </summary>
        public string OutPutFilePathAndName
        {
            get { return _OutPutFilePathAndName; }
            set { _OutPutFilePathAndName = value; }
        }
        /// <summary>
        /// File name where the Fatigue results are moved into
        /// Use in the SIFToolInputOutput class  
        /// </summary>
        public string FemFileName
        {
            get { return _FemFileName; }
            set { _FemFileName = value; }
        }
        /// <summary>
        /// Path where output file(name give in FemFileName) is saved
        /// Use in the SIFToolInputOutput class  
        /// </summary>
        public string FemFileLocationPath
        {
            get { return _FemFileLocationPath; }
            set { _FemFileLocationPath = value; }
        }
        /// <summary>
        /// Path where SIN file is saved
        /// Use in the SIFToolInputOutput class  
        /// </summary>
        public string SinFileLocationPath
        {
            get { return _SinFileLocationPath; }
            set { _SinFileLocationPath = value; }
        }
        /// <summary>
        /// FEM will be located at UnitNumber 8 by default; it can be assigned
        /// at the time of the INPUT_TO_SIF command.
        /// </summary>
        public int FEMFileFirstUnitNumber
        {
            get { return _FEMFileFirstUnitNumber; }
            set { _FEMFileFirstUnitNumber = value; }
        }

        #endregion


       
        #region "Public Methodes"
        /// <summary>
        /// Creates the helpers; set the properties before calling IWind.Initialize.
        /// </summary>
        public ARSSIFToolWind()
        {
            // The path fields stay null here, so the properties have to be set before
            // IWind.Initialize or CreateDBForLoadGeneration is called.
            this.anInitializeSIFTool = new InitializeSIFTool();
            this.aSIFToolInputOutput = new SIFToolInputOutput();

        }


        /// <summary>
        /// Without a separate SIN location, the SIN file is placed in the FEM file's folder.
        /// </summary>
        public ARSSIFToolWind(string OutPutFilePathAndName, string FemFileName, string FemFileLocationPath)
        {
            Initialize(OutPutFilePathAndName, FemFileName, FemFileLocationPath);
            _SinFileLocationPath = FemFileLocationPath;
        }

        public ARSSIFToolWind(string OutPutFilePathAndName, string FemFileName, string FemFileLocationPath, string SinFileLocationPath)
        {
            Initialize(OutPutFilePathAndName, FemFileName, FemFileLocationPath);
            _SinFileLocationPath = SinFileLocationPath;
        }

        /// <summary>
        /// Shared by both path constructors; each constructor sets the SIN location after this call
        /// returns.
        /// </summary>
        private void Initialize(string OutPutFilePathAndName, string FemFileName, string FemFileLocationPath)
        {
            _OutPutFilePathAndName = OutPutFilePathAndName;
            _FemFileName = FemFileName;
            _FemFileLocationPath = FemFileLocationPath;
            this.anInitializeSIFTool = new InitializeSIFTool();
            this.aSIFToolInputOutput = new SIFToolInputOutput();
        }   


        #endregion
        #region Implementation of WindIInterface
        void IWind.Initialize()
        {
              // OutPutFilePathAndName must be set before SIFTol runs, because it is handed to the
              // SIF tool here.
              anInitializeSIFTool.OutPutFilePathAndName = _OutPutFilePathAndName;
            anInitializeSIFTool.NumberOfSIFDataBasesToOpen = _NumberOfSIFDataBasesToOpen;
            anInitializeSIFTool.SIFTol();
            // Copies back the unit number chosen during start-up; for example, a unit of 8 set
            // through the property is replaced by whatever InitializeSIFTool reports.
            _FEMFileFirstUnitNumber = anInitializeSIFTool.FEMFileUnitNumber;
        }

        void IWind.CreateDBForLoadGeneration()
        {

            // The SIN file takes the FEM file's name; only its folder can differ, through
            // SinFileLocationPath.
            aSIFToolInputOutput.Name = _FemFileName;
            aSIFToolInputOutput.Path = _FemFileLocationPath;
            aSIFToolInputOutput.SINName = _FemFileName;
            aSIFToolInputOutput.SINPath = _SinFileLocationPath;
            // Both passes read from the same FEM unit, first the main SIN and then the load SIN.
            aSIFToolInputOutput.ReadFEMAndCreateSIN(_FEMFileFirstUnitNumber);
            aSIFToolInputOutput.ReadFEMandCreateLoadSIN(_FEMFileFirstUnitNumber);
        }

        List<double[]> IWind.ReadBNLOAD(out bool moreRecords)
        {
            // Lazy creation keeps the same reader for the whole sequence of calls; moreRecords
            // comes straight from its Read.
            if(aReadDataFromSIFToolDBBNLOAD == null)
            {
                aReadDataFromSIFToolDBBNLOAD = new ReadDataFromSIFToolDB<BNLoad>();
            }
           return aReadDataFromSIFToolDBBNLOAD.Read(out moreRecords);
        }

        List<double[]> IWind.ReadBELOAD1(out bool moreRecords)
        {
            // Same lazy pattern as ReadBNLOAD, with a separate reader for BELOAD1 records.
            if(aReadDataFromSIFToolDBBELOAD1 == null)
            {
                aReadDataFromSIFToolDBBELOAD1 = new ReadDataFromSIFToolDB<BELoad1>();
            }
            return aReadDataFromSIFToolDBBELOAD1.Read(out moreRecords);
        }

        void IWind.MoveDataToOutputFEM(string FemFileName)
        {
            // The folder comes from the stored FEM location, but the file name comes from the
            // argument rather than the FemFileName property.
            aSIFToolInputOutput.Path = _FemFileLocationPath;
           aSIFToolInputOutput.MoveDataToOutputFEM(_FEMFileFirstUnitNumber, FemFileName );
           // The input/output helper is closed straight after the move.
           aSIFToolInputOutput.Close();
        }
        void IWind.MoveDataFromFEMToSIN(string FEMFileName, string FEMFilePath, string SINFileName, string SINFilePath)
        {
            // Only the unit number comes from this object's state; both file names and both
            // folders are taken from the arguments.
            aSIFToolInputOutput.MoveDataFromFEMToSIN(_FEMFileFirstUnitNumber, FEMFileName,FEMFilePath, SINFileName, SINFilePath);
        }

         void IWind.CloseSIN()
        {
            this.aSIFToolInputOutput.CloseOne();
        }

        int IWindSearch.GetInternalNodeNumber(int externalNodeNumber)
        {
            // The helper is created on first use by whichever search method is called first.
            if (this.anInternalExternalNodeMaps == null)
            {
                this.anInternalExternalNodeMaps = new InternalExternalNodeMaps();
            }
            // The external-number map is built only once; later lookups reuse it.
            if (this.anInternalExternalNodeMaps.ExternalNodeMapIsNotCreated)
            {
                this.anInternalExternalNodeMaps.CreateNodeMap();
            }
            return this.anInternalExternalNodeMaps.GetInternalNodeNumberFromExternalNodeNumber(externalNodeNumber);

        }

        int IWindSearch.GetInternalNodeNumber(ComparablePoint point)
        {
            if (this.anInternalExternalNodeMaps == null)
            {
                this.anInternalExternalNodeMaps = new InternalExternalNodeMaps();
            }
            if (this.anInternalExternalNodeMaps.PointMapIsNotCreated)
            {
                this.anInternalExternalNodeMaps.CreatePointMap();
            }
            return this.anInternalExternalNodeMaps.GetInternalNodeNumberFromPoint(point);
        }

        string IWindSearch.GetNodeName(int externalNodeNumber)
        {
            if (this.anInternalExternalNodeMaps == null)
            {
                this.anInternalExternalNodeMaps = new InternalExternalNodeMaps();
            }
            if (this.anInternalExternalNodeMaps.NodeToNameMapsAreNotCreated)
            {
                this.anInternalExternalNodeMaps.CreateNameMap();
            }          
            return this.anInternalExternalNodeMaps.GetNodeNameFromExternalNodeNumber(externalNodeNumber);
        }

        string IWindSearch.GetNodeName(ComparablePoint point)
        {
            if (this.anInternalExternalNodeMaps == null)
            {
                this.anInternalExternalNodeMaps = new InternalExternalNodeMaps();
            }
            // A point lookup for a name needs both the point map and the name map, so each is
            // built here if it is still missing.
            if (this.anInternalExternalNodeMaps.PointMapIsNotCreated)
            {
                this.anInternalExternalNodeMaps.CreatePointMap();
            }
            if (this.anInternalExternalNodeMaps.NodeToNameMapsAreNotCreated)
            {
                this.anInternalExternalNodeMaps.CreateNameMap();
            }
            return this.anInternalExternalNodeMaps.GetNodeNameFromPoint(point);
        }

        #endregion

        #region Implementation of IWindExtension
        /// <summary>
        /// Implements an IWind member despite this region; the handler is created once and reused,
        /// and every call reopens with the given path and name.
        /// </summary>
        void IWind.OpenFrameworkResultDB(string path, string name)
        {
            if(aHandlingFrameworkResultData == null)
            {
                aHandlingFrameworkResultData = new HandlingFrameworkResultData();
            }
            aHandlingFrameworkResultData.OpenFrameworkResultDB(path , name); 
        }

        void IWindExtension.CloseFrameworkResultDB()
        {
            // Does nothing if OpenFrameworkResultDB was never called.
            if (aHandlingFrameworkResultData != null)
            {
                aHandlingFrameworkResultData.CloseFrameworkResultDB();
            }
        }
      

        void IWind.MoveDataFromSinToFem(string FemFileName, string FemFileLocationPath)
        {
             // Silently skips the move when no framework database was opened; it uses the unit
             // number from IWind.Initialize together with the given name and folder, not the
             // stored fields.
             if (aHandlingFrameworkResultData != null)
            {
                aHandlingFrameworkResultData.MoveDataToOutputFEM(_FEMFileFirstUnitNumber, FemFileName, FemFileLocationPath);
            }
        }
       

        Dictionary<ComparablePair<int>, Double[]> IWindExtension.GetRVFATDAM()
        {
           if (aHandlingFrameworkResultData != null)
            {
                return aHandlingFrameworkResultData.GetRVFatDamCards();
            }
            // A new empty dictionary is returned when nothing was opened, so callers never receive
            // null from this method.
            return new Dictionary<ComparablePair<int>, double[]>();
        }

        Dictionary<int, List<string>> IWindExtension.GetTDFATDAM()
        {            
            if (aHandlingFrameworkResultData != null)
            {
                return aHandlingFrameworkResultData.GetTDFatDamCards();
            }
            // Same fallback as GetRVFATDAM: an empty dictionary instead of null when no framework
            // database was opened.
            return new Dictionary<int, List<string>>();
        }

        #endregion
    }
}

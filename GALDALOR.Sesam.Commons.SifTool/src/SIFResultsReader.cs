using System;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Opens a result database when it is constructed and keeps the superelement number that the
    /// database reports.
    /// </summary>
    public class SIFResultsReader
    {
        public int SuperElementID { get; private set; }


        public SIFResultsReader(string path, string name)
        {            
            // Initialisation must run before the database is opened. After the first call it does
            // nothing.
            WindToolGlobals.InitializeSiftool();

            string pathAndName = Path.Combine(path, name);
            WindToolGlobals.OpenSIFToolDataBase(pathAndName);
            
            // Read super element number.
            int igot = 0;
            int idse = 0;
            // The value returned in igot is stored as the superelement id, while idse is passed in
            // as zero.
            SIFTool.CSEL73(ref igot, ref idse);
            SuperElementID = igot;
        }

        #region FEM Manipulation
        /// <summary>
        /// Copy data from SIF database to a FEM file. SIFTool function exists to copy a single data type, but it would be much slower and messier.
        /// </summary>
        /// <param name="path">Directory path for file.</param>
        /// <param name="name">File name without extension.</param>
        public void ConvertToFEM(string path, string name)
        {
            // The unit comes from CreateInitConstants, so it is only valid after the library has
            // been initialised.
            int unit = WindToolGlobals.FEMFileUnit; 
            // The output name is the given name followed by 'T' and the superelement id. For name
            // "model" and id 1 it becomes "modelT1"; the library adds the ".FEM" extension.
            string pathAndName = Path.Combine(path, name + 'T' + SuperElementID.ToString());
            SIFToolStaticHelpers.MoveDataFromSINToFEM(unit, pathAndName);
        }

        /// <summary>
        /// Looks up the IDENT record in the SIF database.
        /// </summary>
        /// <param name="path">Directory path for file.</param>
        /// <param name="name">File name without extension.</param>
        public void ConvertAllToFEM(string path, string name)
        {
            string ident = "IDENT";
		    int nmset = 0;
		    int idse = 0;
		    int got = 0;
		    int[] ind = new int[3];
		    // This only looks up the IDENT record. The result in got is never checked, and nothing
		    // is copied.
		    SIFTool.GNRC73(ident,ref nmset,ind,ref idse,ref got);
        }
        #endregion FEM Manipulation    

        #region Random Methods
        public void ReadRDResRef()
        {
        }
        #endregion Random Methods
    }
}

using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Interface to WIND DESIGN, allowing access to various functionality within WINDESIGN related to database access, element
    /// relationships and dynamic loading.
    /// </summary>
    public interface IWind : IWindExtension, IWindSearch
    {

        /// <summary>
        /// Initializes WINDESIGN with default value.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Creates a new database for the dynamic loading procedure.
        /// </summary>
        void CreateDBForLoadGeneration();

        /// <summary>
        /// Returns all the BNLOAD cards. moreRecords is throw back vi paramater
        /// </summary>
        List<double[]> ReadBNLOAD(out bool moreRecords);

        /// <summary>
        /// Returns all the BELOAD1 cards. moreRecords is throw back vi paramater
        /// </summary>
        List<double[]> ReadBELOAD1(out bool moreRecords);

        
        /// <summary>
        /// Writes out the FEM file, will throw error if not defined.
        /// </summary>
        /// <param name="FemFileName">Name of the FEM file.</param>
        void MoveDataToOutputFEM(string FemFileName);

        /// <summary>
        /// Copies data from .SIN file to the .FEM file
        /// </summary>
        /// <param name="FemFileName">name of the FEM file.</param>
        /// <param name="FemFileLocationPath">path of the FEM file</param>
        void MoveDataFromSinToFem(string FemFileName, string FemFileLocationPath);

        /// <summary>
        /// Copys data from .FEM to .SIN
        /// </summary>
        /// <param name="FEMFileName">name of the FEM file</param>
        /// <param name="FEMFilePath">path of the FEM file</param>
        /// <param name="SINFileName">name of the SIN file.</param>
        /// <param name="SINFilePath">path of the SIN file.</param>
        void MoveDataFromFEMToSIN(string FEMFileName, string FEMFilePath, string SINFileName, string SINFilePath);

        /// <summary>
        /// Allows the user to define the location for the database for the load optimization and generation procedure.
        /// Default is the current working directory, empty string for the name defaults to "FRAMELOADOPT".
        /// </summary>
        /// <param name="path">location of database.</param>
        /// <param name="name">name of database.</param>
        void OpenFrameworkResultDB(string path, string name);

        /// <summary>
        /// Closes .SIN file.
        /// </summary>
        void CloseSIN();
    }
}

using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    ///  This interface contains a number of methods that allow a user to define constraints within WINDESIGN .  These constraints can then determine whether
    ///  additional constraints/support are required for some member due to localized buckling.
    /// </summary>
    public interface IWindExtension {

        /// <summary>
        /// Close the DB after transferring all the load results back.
        /// </summary>
        void CloseFrameworkResultDB();

        /// <summary>
        /// Handles data associated with the RVFATDAM card
        /// </summary>
        Dictionary<ComparablePair<int>, double []> GetRVFATDAM();

        /// <summary>
        /// Handles the data associated with the TDFATDAM card
        /// </summary>
        Dictionary<int, List<string>> GetTDFATDAM();

    }
}

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Some constant values to use throughout the SIFTOOL library
    /// </summary>
    public static class  SIFToolConstants
    {
        /// <summary>
        /// ncd is the plotting option that should be set to UNIT when the SIFTool is used (SiftProvarBNTable).
        /// </summary>
        public const int ncd = 10;

        /// <summary>
        /// Ouput message file unit nr.
        /// </summary>
        public const int output = 6;

        /// <summary>
        /// Unit nr for internal data base (ingoing .FEM file)
        /// </summary>
        public const int imd_01 = 1;

        /// <summary>
        /// Unit nr for internal data base (outgoing .FEM file).
        /// </summary>
        public const int imd_02 = 2;

        /// <summary>
        /// Used when reading .FEM files
        /// </summary>
        public const string extFEM = ".FEM";

        /// <summary>
        /// Extension for result (.SIN) files, used alongside extFEM.
        /// </summary>
        public const string extSIN = ".SIN";

        /// <summary>
        /// File status values passed when opening files, for example to IBasicSIFTool.Open.
        /// </summary>
        public const string Old = "OLD";

        public const string Read = "READ";

        public const string New = "NEW";

        /// <summary>
        /// Formatted access mode, as opposed to the BinFormat value.
        /// </summary>
        public const string Format = "FORMATTED";

        public const string BinFormat = "NORSAM";

        /// <summary>
        /// used to define the base record length
        /// </summary>
        public const int InitialRecordLength = 256;
    }
}

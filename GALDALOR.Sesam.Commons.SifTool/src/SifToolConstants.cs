namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Unit numbers, database index and keyword strings shared by the start-up and conversion code.
    /// </summary>
    public class SifToolConstants {
        public const int SupelRef = 1;
        public const int Ncd = 10;
        /// <summary>
        /// Unit 15 is the formatted input file and unit 16 the formatted output file. They must not
        /// collide with the units 10 to 12 set up by CreateInitConstants.
        /// </summary>
        public const int Input = 15;
        public const int Output = 16;
        /// <summary>
        /// Index of the results database used by OPEN73 and CLOS73.
        /// </summary>
        public const int Imd01 = 1;
        public const string ExtFem = ".FEM";
        public const string ExtSin = ".SIN";
        public const string Old = "OLD";
        public const string Read = "READ";
        public const string New = "NEW";
        public const string Format = "FORMATTED";
        public const string BinFormat = "NORSAM";
        /// <summary>
        /// Status words OPEN73 returns for an existing database and for a newly created one.
        /// </summary>
        public const string SinResults = "RESULTS";
        public const string SinEmpty = "EMPTY";
        public const int InitialRecordLength = 256;
    }
}

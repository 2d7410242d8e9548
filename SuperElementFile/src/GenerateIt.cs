/*
 * Writes a fixed-layout text file describing a superelement with one interface node whose
 * coordinates come from the caller. Each record is a keyword followed by four numbers in
 * scientific notation, with continuation lines indented. Header and structure records are fixed
 * text, then come the node coordinates, two lines per loadcase and a closing record. Any exception
 * is logged and reported as a false result rather than rethrown.
 */
using System;
using System.IO;
using System.Reflection;
using FEMFileHelper;
using Logger;
using log4net;

namespace SuperElementFile
{
    public static class GenerateIt
    {
        /// <summary>
        /// Shared by every call and named after the declaring type, so this class's messages are
        /// grouped under one logger.
        /// </summary>
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns true only when every record was written and the file was closed. Callers must
        /// check the result, since failures do not surface as exceptions.
        /// </summary>
        public static bool NewFile(string superElementFile, int numberOfLoadcases, double intefacePointX, double intefacePointY, double intefacePointZ, int numberOfInternalDegreesOfFreedomOnTheT1File, int numberOfElementsInT1File, double estimatedBandwidthOfTheInternalDegreesFreedom = -1)
        {
            try
            {
                // Logged before the file is opened, so the path and node appear even if creating
                // the file fails.
                Log.InfoFormat("{0} loadcases:{1} superElementFile: {2}, node: {3};{4};{5}", MethodBase.GetCurrentMethod(), numberOfLoadcases, superElementFile, intefacePointX, intefacePointY, intefacePointZ);
                // StreamWriter(string) creates the file or overwrites an existing one. The using
                // block closes it before true is returned, so an error while flushing still
                // reaches the catch.
                using (StreamWriter streamWriter = new StreamWriter(superElementFile))
                {
                    AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
                    streamWriter.WriteLine("IDENT     2.00000000E+00  1.10000000E+01  0.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("DATE      1.00000000E+00  0.00000000E+00  4.00000000E+00  7.20000000E+01");
                    // Zero-padded fields: day 5 and month 3 print as "05" and "03", and the year
                    // is padded to four digits.
                    streamWriter.WriteLine("        DATE:     {0:00}-{1:00}-{2:0000}          TIME:         {3:00}:{4:00}:{5:00}            ", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    streamWriter.WriteLine("        PROGRAM:  FatiMa              VERSION:      {0:00}.{1:00}.{2:0000}            ", assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Revision);
                    streamWriter.WriteLine("        COMPUTER: 586 WIN NT 6.1 [7601INSTALLATION: , ws1.example       ");
                    streamWriter.WriteLine("        USER:     xxxx                ACCOUNT:                          ");
                    streamWriter.WriteLine("HSUPTRAN  1.80000000E+01  2.00000000E+00  1.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("          0.00000000E+00  0.00000000E+00  0.00000000E+00  1.00000000E+00");
                    streamWriter.WriteLine("          0.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("          1.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("          0.00000000E+00  1.00000000E+00  0.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("HIERARCH  9.00000000E+00  1.00000000E+00  1.10000000E+01  1.00000000E+00");
                    streamWriter.WriteLine("          2.00000000E+00  0.00000000E+00  0.00000000E+00  1.00000000E+00");
                    streamWriter.WriteLine("          2.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("HIERARCH  8.00000000E+00  2.00000000E+00  1.00000000E+00  1.00000000E+00");
                    streamWriter.WriteLine("          1.00000000E+00  2.00000000E+00  1.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("GNODE     1.00000000E+00  1.00000000E+00  6.00000000E+00  1.23456000E+05");
                    // The first field is literal text. The three coordinates are formatted by
                    // ConvertDoubleToString.ToFitInSinFormat and separated by single spaces.
                    streamWriter.WriteLine("GCOORD    1.00000000E+00 {0} {1} {2}", ConvertDoubleToString.ToFitInSinFormat(intefacePointX), ConvertDoubleToString.ToFitInSinFormat(intefacePointY), ConvertDoubleToString.ToFitInSinFormat(intefacePointZ));
                    streamWriter.WriteLine("GELMNT2   1.00000000E+00  1.00000000E+00  1.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("          1.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("          1.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("          1.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                    streamWriter.WriteLine("          1.00000000E+00  1.00000000E+00  0.00000000E+00  0.00000000E+00");
                    // Runs from 1 up to numberOfLoadcases inclusive; zero or a negative count
                    // writes no loadcase lines. For 3 loadcases it writes six lines indexed 1, 1,
                    // 2, 2, 3, 3.
                    for (int i = 1; i <= numberOfLoadcases; i++)
                    {
                        // The index is cast to double so it goes through the same number
                        // formatting as the coordinates.
                        streamWriter.WriteLine("BSELL    {0}  1.00000000E+00  0.00000000E+00  0.00000000E+00", ConvertDoubleToString.ToFitInSinFormat((double)i));
                        streamWriter.WriteLine("         {0}  1.00000000E+00  0.00000000E+00  0.00000000E+00", ConvertDoubleToString.ToFitInSinFormat((double)i));
                    }
                    // Written after all loadcase lines, so it is always the last record.
                    streamWriter.WriteLine("IEND      0.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00");
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                // The file may already exist, partly written, at the given path when false is
                // returned.
                return false;
            }
        }
    }
}

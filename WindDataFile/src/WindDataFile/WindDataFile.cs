/*
 * Converts CFD force time-history text files into space-separated ".wind" files, each line holding
 * a time followed by six load components. The folder overload lists the matching file names in the
 * input folder and hands each one to the per-file overload. That overload switches the thread to
 * en-US culture, reads the input line by line, keeps every Nth line and splits it into columns.
 * For each kept line it writes the raw time text and then six values from GetValue, each either a
 * column scaled by a factor or a fixed integer, formatted by DoubleToString in scientific
 * notation. Column numbers are 1-based throughout and are turned into array indices by
 * ConvertToZeroIndexed.
 */
using System;
using log4net;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Threading;
using Logger;

namespace WindDataFile
{
    /// <summary>
    /// Stateless static helpers; the only field is the logger.
    /// </summary>
    public  class WindDataFile
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only checks that the path exists; content and extension are not examined, so any
        /// existing file yields true.
        /// </summary>
        public static bool IsWindDataFile(string file)
        {
            if (File.Exists(file))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a heading from a file name by taking the text before the first "deg", splitting it
        /// on '_' and parsing the last piece, e.g. "loads_045deg.csv" gives "loads_045", then
        /// "045", then 45.
        /// </summary>
        public static int GetMainWindDirection(string windFile)
        {
            char[] separators;
            string beforeDeg;
            string[] values;
            int direcion;
            try
            {
                separators = new char[1];
                separators[0] = '_';
                // When "deg" is absent, IndexOf returns -1 and Substring throws, so the catch
                // returns 0; a null name also ends in the catch.
                beforeDeg = windFile.Substring(0, windFile.IndexOf("deg"));
                values = beforeDeg.Split(separators);
                // A non-numeric last piece such as "loads_northdeg" throws a FormatException and
                // also yields 0, so 0 is returned both for failure and for a genuine 0 heading.
                direcion = Convert.ToInt32(values[values.Length-1]);
            }
            catch (Exception)
            {
                direcion = 0;
            }
            return direcion;
        }

        /// <summary>
        /// Convert all CFD files in the "folderIn" to DNV WindFiles (force time histories) and put them in the "folderOut" folder.
        /// </summary>
        public static bool ConvertToWindDataFile(string folderIn, string folderOut, string filePattern, int takeEverytNthTimestep, int timeColumn, int windDirection, int windForce,
            bool useFixedFx, double fxFactor, int xForceColumn, 
            bool useFixedFy, double fyFactor, int yForceColumn, 
            bool useFixedFz, double fzFactor, int zForceColumn, 
            bool useFixedMx, double mxFactor, int xMomentColumn, 
            bool useFixedMy, double myFactor, int yMomentColumn, 
            bool useFixedMz, double mzFactor, int zMomentColumn, 
            char[] separators)
        {
            // Paths below are built by plain concatenation, so both folders need a trailing
            // backslash, e.g. "C:\cfd" becomes "C:\cfd\".
            AddBackslashToEndOfFolder(ref folderIn);
            AddBackslashToEndOfFolder(ref folderOut);
            // Holds bare file names; it is empty when the folder is missing, in which case the
            // loop is skipped and true is returned.
            List<String> files = GetListOfFilesWithCertainFileType(folderIn, filePattern);
            Log.InfoFormat("{0} Converting {1}file(s). folderIn: {2}, folderOut: {3}, timeColumn: {4}, windDirection: {5}, windForce: {6}, xForceColumn: {7}*{8}, yForceColumn: {9}*{10}, zForceColumn{11}*{12}, xMomentColumn: {13}*{14}, yMomentColumn: {15}*{16}, zMomentColumn: {17}*{18}",
                MethodInfo.GetCurrentMethod(), files.Count, folderIn, folderOut, timeColumn, windDirection, windForce, xForceColumn, fxFactor, yForceColumn, fyFactor, zForceColumn, fzFactor, xMomentColumn, mxFactor, yMomentColumn, myFactor, zMomentColumn, mzFactor);

            // The boolean from each per-file call is not consulted, so a failed file shows up only
            // in the error log and this method still returns true.
            foreach (string file in files)
            {
                // The output keeps the input's base name with a new extension, e.g.
                // "run_030deg.csv" becomes "run_030deg.wind"; StreamWriter overwrites an existing
                // output file.
                ConvertToWindDataFile(folderIn + Path.GetFileName(file), folderOut + ApplyDnvWindFileEnding(Path.GetFileName(file)), takeEverytNthTimestep, timeColumn, windDirection, windForce,
                    useFixedFx,fxFactor,xForceColumn, 
                    useFixedFy,fyFactor,yForceColumn, 
                    useFixedFz,fzFactor,zForceColumn, 
                    useFixedMx,mxFactor,xMomentColumn,
                    useFixedMy,myFactor,yMomentColumn,
                    useFixedMz,mzFactor,zMomentColumn,
                    separators);
            }
            return true;
        }
        /// <summary>
        /// Apply the file ending expected by DNV (.wind)
        /// </summary>
        public static string ApplyDnvWindFileEnding(string windDataFile)
        {
            // GetFileNameWithoutExtension drops any directory and only the last extension, so
            // "sub\a.b.csv" becomes "a.b.wind".
            return Path.GetFileNameWithoutExtension(windDataFile) + ".wind";
        }

        /// <summary>
        /// Apply a backslash to the end of the folder if it's missing.
        /// </summary>
        public static void AddBackslashToEndOfFolder(ref string folder)
        {
            // A null folder throws here; a path ending in '/' still gets a backslash appended.
            if (!folder.EndsWith(@"\"))
            {
                folder = folder + @"\";
            }
        }

        /// <summary>
        /// Convert a file with wind loads from the CFD Code into a DNV wind file.
        /// </summary>
        /// <param name="fileIn">Force.. time history from the CFD code.</param>
        /// <param name="fileOut">Wind file (xxx.wind)</param>
        /// <param name="separators">Separator between columns</param>
        /// <param name="takeEverytNthTimestep">default 1, use only every nth time step..</param>
        /// <param name="timeColumn">Column number for the time.</param>
        public static bool ConvertToWindDataFile(string fileIn, string fileOut, int takeEverytNthTimestep, int timeColumn, int windDirection, int windForce, 
            bool useFixedFx, double fxFactor, int xForceColumn, 
            bool useFixedFy, double fyFactor, int yForceColumn, 
            bool useFixedFz, double fzFactor, int zForceColumn, 
            bool useFixedMx, double mxFactor, int xMomentColumn, 
            bool useFixedMy, double myFactor, int yMomentColumn, 
            bool useFixedMz, double mzFactor, int zMomentColumn, 
           char[] separators)
        {
            Log.DebugFormat("{0} fileIn: {1}, fileOut: {2}, timeColumn: {3}, windDirection: {4}, windForce: {5}, xForceColumn: {6}, yForceColumn: {7}, xMomentColumn: {8}, yMomentColumn: {9}",
                MethodInfo.GetCurrentMethod(), fileIn, fileOut, timeColumn, windDirection, windForce, xForceColumn, yForceColumn, xMomentColumn, yMomentColumn);
            // Stays null if capturing the culture fails, so the finally block only restores a
            // culture this method actually changed.
            CultureInfo origCulture = null;
            try
            {
                //Store current culture...
                origCulture = new CultureInfo(Thread.CurrentThread.CurrentCulture.ToString());
                //..and change the current thread culture:
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);

                using (StreamReader sr = new StreamReader(fileIn))
                {
                    double forces;
                    double windDirections;
                    double lines;

                    forces = 0.0;
                    lines = 0.0;
                    windDirections = 0.0;

                    using (StreamWriter sw = new StreamWriter(fileOut))
                    {
                        int takeNextTimestepWhenThisIsEqualsTakeEverytNthTimestep = takeEverytNthTimestep;

                        string lineInWindFile;
                        while ((lineInWindFile = sr.ReadLine()) != null)
                        {
                            if (takeNextTimestepWhenThisIsEqualsTakeEverytNthTimestep == takeEverytNthTimestep)
                            {
                                // RemoveEmptyEntries collapses runs of separators, so column
                                // numbers count non-empty fields and space-aligned columns work.
                                string[] columns = lineInWindFile.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                                // Fixed components pass index 0 so they never raise the
                                // requirement. Lines with too few fields, such as short headers,
                                // are skipped but still use up their stride slot, because the
                                // counter reset below sits outside this if.
                                if (ThisLineHasEnoughColumns(columns, 
                                    ConvertToZeroIndexed(timeColumn), 
                                    (useFixedFx ? 0 : ConvertToZeroIndexed(xForceColumn)),
                                    (useFixedFy ? 0 : ConvertToZeroIndexed(yForceColumn)),
                                    (useFixedFz ? 0 : ConvertToZeroIndexed(zForceColumn)),
                                    (useFixedMx ? 0 : ConvertToZeroIndexed(xMomentColumn)),
                                    (useFixedMy ? 0 : ConvertToZeroIndexed(yMomentColumn)),
                                    (useFixedMz ? 0 : ConvertToZeroIndexed(zMomentColumn))
                                    ))
                                {
                                    // The windDirection and windForce columns are not part of the
                                    // check above. A missing index or non-numeric text there
                                    // throws, and the outer catch then ends the whole file with
                                    // false, leaving any output already written.
                                    windDirections = windDirections + Convert.ToDouble(columns[ConvertToZeroIndexed(windDirection)]);
                                    forces = forces + Convert.ToDouble(columns[ConvertToZeroIndexed(windForce)]);
                                    lines++;
                                    Log.DebugFormat("{0} {1} {2} {3} {4} {5} {6}",
                                        columns[ConvertToZeroIndexed(timeColumn)],
                                        GetValue(useFixedFx,fxFactor,xForceColumn, columns),
                                        GetValue(useFixedFy,fyFactor,yForceColumn, columns),
                                        GetValue(useFixedFz,fzFactor,zForceColumn, columns),
                                        GetValue(useFixedMx,mxFactor,xMomentColumn, columns),
                                        GetValue(useFixedMy,myFactor,yMomentColumn, columns),
                                        GetValue(useFixedMz,mzFactor,zMomentColumn, columns));
                                    // The time text is copied unchanged, followed by Fx Fy Fz Mx
                                    // My Mz; e.g. "0.10 200 -50 ..." with factor 1 becomes "0.10
                                    // 2.00000E+02 -5.00000E+01 ...".
                                    sw.WriteLine(String.Format("{0} {1} {2} {3} {4} {5} {6}",
                                        columns[ConvertToZeroIndexed(timeColumn)],
                                        GetValue(useFixedFx, fxFactor, xForceColumn, columns),
                                        GetValue(useFixedFy, fyFactor, yForceColumn, columns),
                                        GetValue(useFixedFz, fzFactor, zForceColumn, columns),
                                        GetValue(useFixedMx, mxFactor, xMomentColumn, columns),
                                        GetValue(useFixedMy, myFactor, yMomentColumn, columns),
                                        GetValue(useFixedMz, mzFactor, zMomentColumn, columns)));
                                }
                                // The reset happens for every taken line, whether it was written
                                // or skipped.
                                takeNextTimestepWhenThisIsEqualsTakeEverytNthTimestep = 0;
                            }
                            takeNextTimestepWhenThisIsEqualsTakeEverytNthTimestep++;
                        }
                        // Counts written lines, not lines read.
                        Log.DebugFormat("{0} Converted: {1}line(s)", MethodInfo.GetCurrentMethod(), lines);
                        sw.Close();
                    }
                    sr.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including a missing input file or a bad time, direction or force
                // cell, lands here; the using blocks have already disposed both streams.
                Log.ErrorFormat("{0} Exception: {1}", MethodInfo.GetCurrentMethod(), e);
                return false;
            }
            finally
            {
                if (origCulture != null)
                {
                    Thread.CurrentThread.CurrentCulture = origCulture; // Reset culture to previous, set during this method.
                }
            }
        }

        /// <summary>
        /// When fixed, the integer is written as-is and the factor is ignored, so 500 gives
        /// "5.00000E+02". Otherwise the cell is multiplied by the factor, so column 3 holding "100"
        /// with factor 0.5 gives "5.00000E+01". Any error yields "0.00000E+00", so one bad cell
        /// does not stop the file; because each line calls this twice, such an error is logged
        /// twice.
        /// </summary>
        public static String GetValue(bool useFixedValue, double factor, int columnOrFixedValue, string[] columns)
        {
            try
            {
                if (useFixedValue)
                {
                    return DoubleToString(columnOrFixedValue);
                }

                // Parsing uses the caller's thread culture, which is en-US only when called from
                // the per-file conversion. A column number of 0 gives index -1, throws, and falls
                // back to zero.
                return DoubleToString(Convert.ToDouble(columns[ConvertToZeroIndexed(columnOrFixedValue)]) * factor);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Exception: {1}", MethodInfo.GetCurrentMethod(), e);
                return DoubleToString(0.0);
            }
        }

        /// <summary>
        /// Convert the column number into the matching array position.. (If one starts counting with the first column to be number 1, then the position in the array is 1 less than the column number.
        /// </summary>
        /// <param name="columnOrFixedValue">Column number (or a fixed value / we do the conversion anyway..)</param>
        /// <returns>Position in the array.</returns>
        public static int ConvertToZeroIndexed(int columnOrFixedValue)
        {
            // Maps 1 to 0; a column number of 0 becomes -1, which is not a valid array index.
            return columnOrFixedValue - 1;
        }

        /// <summary>
        /// Requires the field count to exceed the largest index; for time in column 1 and loads in
        /// columns 2 to 7, the largest index is 6, so a line needs at least 7 fields.
        /// </summary>
        private static bool ThisLineHasEnoughColumns(string[] columns, int timeColumn, int xForceColumn, int yForceColumn, 
            int zForceColumn, int xMomentColumn, int yMomentColumn, int zMomentColumn)
        {
            Log.DebugFormat("{0} {1} > Max({2} {3} {4} {5} {6} {7} {8})", 
                MethodInfo.GetCurrentMethod(), 
                columns.Length,
                timeColumn, xForceColumn, yForceColumn, zForceColumn, xMomentColumn, yMomentColumn, zMomentColumn);
            return (columns.Length > Math.Max(zMomentColumn, Math.Max(zForceColumn, Math.Max(timeColumn, Math.Max(Math.Max(xForceColumn, yForceColumn), Math.Max(xMomentColumn, yMomentColumn))))));
        }

        /// <summary>
        /// List all files in a folder matching the file pattern.
        /// </summary>
        /// <param name="path">Folder</param>
        /// <param name="fileTypePattern">File pattern.</param>
        /// <returns>List containing the first level of files in the given folder path.</returns>
        private static List<String> GetListOfFilesWithCertainFileType(string path, string fileTypePattern)
        {
            Log.DebugFormat("{0} path: {1}, fileTypePattern: {2}", MethodInfo.GetCurrentMethod(), path, fileTypePattern);
            List<String> fil1 = new List<String>();
            if (path != null)
            {
                if (Directory.Exists(path))
                {
                    DirectoryInfo d1 = new DirectoryInfo(path);
                    if (fileTypePattern != null)
                    {
                        // Searches only the top level of the folder, with wildcards such as
                        // "*.csv".
                        FileInfo[] fis = d1.GetFiles(fileTypePattern);
                        foreach (var fi in fis)
                        {
                            // Stores the name without its directory; the caller prefixes the
                            // folder again.
                            fil1.Add(fi.Name);
                        }
                    }
                }
            }
            Log.DebugFormat("{0} Returning: {1}file(s)", MethodInfo.GetCurrentMethod(), fil1.Count);
            return fil1;
        }

        /// <summary>
        /// Convert a double to a string.. avoiding potential confusion between culures with regards to decimal separators.
        /// </summary>
        public static String DoubleToString(double d)
        {
            //Store current culture...
            CultureInfo origCulture = new CultureInfo(Thread.CurrentThread.CurrentCulture.ToString());
            //..and change the current thread culture:
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);

            // Every value is written as a mantissa with five decimals and a signed exponent of at
            // least two digits, e.g. 1234.5 becomes 1.23450E+03 and -0.5 becomes -5.00000E-01.
            String s = String.Format("{0:0.00000E+00}", d);
            s = s.PadLeft(10);

            Thread.CurrentThread.CurrentCulture = origCulture; // Reset culture to previous, set during this method.
            // Because of the en-US switch, the decimal separator is always '.', giving
            // "1.23450E+03" rather than "1,23450E+03".
            return s;
        }
    }
}

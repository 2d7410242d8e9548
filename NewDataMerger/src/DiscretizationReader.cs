/*
 * Reads a Discretization from a .FEM file by finding the lines that contain TILO, which feed the
 * time range, and LCOM, which feed the index range. Values are parsed from fixed 10-character
 * columns through Helpers. Read first asks Helpers.IsTiloOpt1 which of two layouts applies, so the
 * file is opened once for that check and again for parsing. In the first layout, start, increment
 * and end are derived from neighbouring columns and lines; the second layout stores them directly.
 * Parse or range failures are logged and rethrown as ApplicationException.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using Logger;

namespace NewDataMerger
{
    public class DiscretizationReader
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static Discretization Read(string prefix)
        {
            Log.InfoFormat("{0}(prefix: {1})", MethodBase.GetCurrentMethod(), prefix);

            if (Helpers.IsTiloOpt1(prefix))
            {
                return ReadForOpt1(prefix);
            }

            return ReadForOpt2(prefix);
        }

        /// <summary>
        /// Scans the whole file. The time start is column 30 of the TILO line, and the increment is
        /// column 40 minus column 30, so 0.0 and 0.5 give start 0.0 and increment 0.5. The time end
        /// is the last positive field of the line just before LCOM. The index start and increment
        /// come from the LCOM line the same way, and the index end is the last positive field of
        /// the file's final line.
        /// </summary>
        public static Discretization ReadForOpt1(string prefix)
        {
            var fileName = Helpers.GetFullFileName(prefix);

            Discretization.IncrementedTime cldTime = null;
            Discretization.IncrementedIndex cldIndex = null;
            try
            {
                Log.InfoFormat("Start reading from file: {0}", fileName);
                using (var reader = new StreamReader(fileName))
                {
                    string line;
                    // Holds the previous line when LCOM is reached, and the final line once the
                    // loop ends.
                    string line2 = "";
                    double timeStart = 0.0;
                    double timeIncrement = 0.0;
                    double timeEnd = 0.0;
                    double indexStart = 0.0;
                    double indexIncrement = 0.0;
                    double indexEnd = 0.0;

                    while ((line = reader.ReadLine()) != null)
                    {
                        // A later TILO or LCOM line overwrites earlier values, and a line
                        // containing both is treated as TILO only.
                        if (line.Contains("TILO"))
                        {
                            timeStart = Helpers.GetNumberFromString(line, 30, 10);
                            var timeStartPlus1 = Helpers.GetNumberFromString(line, 40, 10);
                            timeIncrement = timeStartPlus1 - timeStart;
                        }

                        else if (line.Contains("LCOM"))
                        {
                            timeEnd = Helpers.GetLastNumberOfString(line2);
                            indexStart = Helpers.GetNumberFromString(line, 30, 10);
                            var indexStartPlus1 = Helpers.GetNumberFromString(line, 40, 10);
                            indexIncrement = indexStartPlus1 - indexStart;
                        }

                        line2 = line;
                    }

                    indexEnd = Helpers.GetLastNumberOfString(line2);

                    cldTime = new Discretization.IncrementedTime(timeStart, timeIncrement, timeEnd);
                    // The casts truncate toward zero, so 2.9 becomes 2. If no TILO or LCOM line
                    // was found, the increments stay 0, the constructors throw, and the catch
                    // below wraps the exception.
                    cldIndex = new Discretization.IncrementedIndex((int)indexStart, (int)indexIncrement, (int)indexEnd);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Execption: {1}", MethodBase.GetCurrentMethod(), e);
                Log.ErrorFormat("time: {0}, index: {1}", cldTime, cldIndex);
                // Only the exception text is carried over; the caught exception is not attached as
                // the inner exception.
                throw new ApplicationException(e.ToString());
            }

            Log.DebugFormat(
                "Returning {0}, time S/I/E: {1}/{2}/{3}, index S/I/E: {4}/{5}/{6}",
                MethodBase.GetCurrentMethod(),
                cldTime.Start,
                cldTime.Increment,
                cldTime.End,
                cldIndex.Start,
                cldIndex.Increment,
                cldIndex.End);
            return new Discretization(cldTime, cldIndex);
        }

        /// <summary>
        /// Uses only the first TILO line and the first LCOM line, reading start, increment and end
        /// from columns 30, 40 and 50; the null checks skip any later matches.
        /// </summary>
        private static Discretization ReadForOpt2(string prefix)
        {
            var fileName = Helpers.GetFullFileName(prefix);

            Discretization.IncrementedTime cldTime = null;
            Discretization.IncrementedIndex cldIndex = null;
            try
            {
                Log.InfoFormat("Start reading from file: {0}", fileName);
                using (var reader = new StreamReader(fileName))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (cldTime == null && line.Contains("TILO"))
                        {
                            var timeStart = Helpers.GetNumberFromString(line, 30, 10);
                            var timeIncrement = Helpers.GetNumberFromString(line, 40, 10);
                            var timeEnd = Helpers.GetNumberFromString(line, 50, 10);
                            cldTime = new Discretization.IncrementedTime(timeStart, timeIncrement, timeEnd);
                        }

                        else if (cldIndex == null && line.Contains("LCOM"))
                        {
                            var indexStart = Helpers.GetNumberFromString(line, 30, 10);
                            var indexIncrement = Helpers.GetNumberFromString(line, 40, 10);
                            var indexEnd = Helpers.GetNumberFromString(line, 50, 10);
                            cldIndex = new Discretization.IncrementedIndex((int)indexStart, (int)indexIncrement, (int)indexEnd);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Execption: {1}", MethodBase.GetCurrentMethod(), e);
                Log.ErrorFormat("time: {0}, index: {1}", cldTime, cldIndex);
                throw new ApplicationException(e.ToString());
            }

            // Unlike ReadForOpt1, a missing TILO or LCOM line yields null instead of an exception,
            // so callers of Read must handle null.
            if (null == cldTime || null == cldIndex)
            {
                Log.ErrorFormat("Returning null {0}", MethodBase.GetCurrentMethod());
                return null;
            }

            Log.DebugFormat(
                "Returning {0}, time S/I/E: {1}/{2}/{3}, index S/I/E: {4}/{5}/{6}",
                MethodBase.GetCurrentMethod(),
                cldTime.Start,
                cldTime.Increment,
                cldTime.End,
                cldIndex.Start,
                cldIndex.Increment,
                cldIndex.End);
            return new Discretization(cldTime, cldIndex);
        }
    }
}

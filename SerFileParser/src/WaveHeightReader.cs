/*
 * Reads a file of wave heights by skipping a four-line header, then cutting each later line into
 * fixed ten-character fields and parsing each field as a double with invariant culture. Values are
 * appended in file order, and any failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Logger;
using log4net;

namespace SerFileParser
{
    public static class WaveHeightReader
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static List<double> GetListOfWaveHeights(string serFile)
        {
            try
            {
                var list = new List<double>();

                using (var sr = new System.IO.StreamReader(serFile))
                {
                    // ReadLine returns null past the end, so a file with four lines or fewer
                    // yields an empty list.
                    sr.ReadLine(); // discard 1st line
                    sr.ReadLine(); // discard 2nd line
                    sr.ReadLine(); // discard 3rd line
                    sr.ReadLine(); // discard 4th line

                    while (!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();

                        list.AddRange(SplitLineIntoTenCharacterLongParts(line)
                            .Select(item => Convert.ToDouble(item, CultureInfo.InvariantCulture)));
                    }
                }
                return list;
            }
            catch (Exception exc)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), exc);
                throw;
            }
        }

        public static IEnumerable<string> SplitLineIntoTenCharacterLongParts(string str)
        {
            // Integer division drops any trailing partial field: a 25-character line gives fields
            // 0–9 and 10–19, and its last 5 characters are ignored.
            return str == null
                ? new List<string>()
                : Enumerable.Range(0, str.Length/10).Select(i => str.Substring(i*10, 10));
        }
    }
}

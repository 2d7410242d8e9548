using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the records of a WAJAC.INP in the form the Wajac template (WajacInputCreator) writes: the keyword in
    /// columns 1-8, then the values separated by blanks; lines starting with "C" are comments.
    /// Records read by this library:
    ///   DEPTH   water depth, height of the structure below the mudline
    ///   RHO     water density
    ///   MGRW    lower height, upper height (above the mudline), thickness at the lower height,
    ///           thickness at the upper height, roughness, growth set, relative density
    ///   MEMGRW  growth set, then up to five element numbers (0 where unused)
    /// </summary>
    public static class InpRecords
    {
        public static List<double[]> Read(string wajacInpFile, string keyword)
        {
            var records = new List<double[]>();
            try
            {
                foreach (var line in File.ReadAllLines(wajacInpFile))
                {
                    if (line.Length == 0 || line.StartsWith("C ") || line == "C")
                    {
                        continue;
                    }
                    if (line.Substring(0, Math.Min(8, line.Length)).Trim() == keyword)
                    {
                        records.Add(line.Substring(Math.Min(8, line.Length))
                                        .Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(value => double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture))
                                        .ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                // The readers report on worker threads, so an unreadable file or record ends the
                // list here instead of ending the thread without a report.
                Console.WriteLine("Exception reading {0} records of {1} => {2}", keyword, wajacInpFile, e);
            }
            return records;
        }

        /// <summary>The value at position index of the first record, or 0 when there is none.</summary>
        public static double ReadValue(string wajacInpFile, string keyword, int index)
        {
            var record = Read(wajacInpFile, keyword).FirstOrDefault(values => values.Length > index);
            return record == null ? 0.0 : record[index];
        }
    }
}

/*
 * Shared file handling and fixed-column parsing for the readers and writers. Numbers are taken
 * from 10-character slices of a line and parsed with the invariant culture. A slice past the end
 * of the line, or text that does not parse, reads as 0, so callers see 0 instead of an error.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;
using Logger;

namespace NewDataMerger
{
    public static class Helpers
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Clears attributes such as read-only before deleting; any failure is printed to the
        /// console and not rethrown.
        /// </summary>
        public static void ForcedFileDelete(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Could not delete file: {0}, {1}", file, ex);
            }
        }

        /// <summary>
        /// Checks the first line containing TILO: the value in columns 20 to 29, truncated to an
        /// integer, must equal 1, so 1.000 gives true and 2.0 gives false. A file with no TILO line
        /// gives false, and a read failure throws ApplicationException.
        /// </summary>
        public static bool IsTiloOpt1(string prefix)
        {
            Log.InfoFormat("{0}(prefix: {1})", MethodBase.GetCurrentMethod(), prefix);
            var fileName = GetFullFileName(prefix);

            try
            {
                Log.InfoFormat("Start reading from file: {0}", fileName);
                using (var reader = new StreamReader(fileName))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Contains("TILO"))
                        {
                            return 1 == (int)GetNumberFromString(line, 20, 10);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("{0} Execption: {1}", MethodBase.GetCurrentMethod(), e);
                throw new ApplicationException(e.ToString());
            }
            return false;
        }

        public static string GetFullFileName(string prefix)
        {
            var sb = new StringBuilder(prefix);
            // The test is case-sensitive, so x.fem becomes x.fem.FEM.
            if (!prefix.EndsWith(".FEM"))
            {
                sb.Append(".FEM");
            }

            return sb.ToString();
        }

        public static double GetNumberFromString(string line, int index, int length)
        {
            double value = 0;
            // A line too short for the slice returns 0 without logging; only unparsable text is
            // logged.
            if (line.Length >= (index + length) && !IsNumber(line.Substring(index, length), out value))
            {
                Log.ErrorFormat("{0} {1} is not a double.", MethodBase.GetCurrentMethod(), line.Substring(index, length));
            }

            return value;
        }

        public static bool IsNumber(string text, out double value)
        {
            double val;
            var result = Double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out val);
            value = result ? val : 0;
            return result;
        }

        public static double GetLastNumberOfString(string s)
        {
            var numberReturn = 0.0;
            // Examines the seven fields at columns 10 to 79 and keeps the last positive one. Zero,
            // negative, blank and unparsable fields are skipped, and 0 is returned when no field
            // is positive.
            for (var index = 10; index <= 70; index += 10)
            {
                var number = GetNumberFromString(s, index, 10);
                if (number > 0)
                {
                    numberReturn = number;
                }
            }

            return numberReturn;
        }
    }
}

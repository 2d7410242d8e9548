/*
 * Writes fatigue damage results as a fixed-width text report. ToFile overwrites the report file
 * with a timestamp and version line, then a column header line, then one padded line per
 * DamageResultsTableRow. Each header column is one character wider than its content field because
 * content fields are joined by a single space, so the columns line up. Any failure while writing
 * is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Logger;
using SesamWindModel;
using System.Security.Permissions;
using System.IO;
using System.Globalization;

namespace SesamWindDamageResults
{
	/// <summary>
	/// Handles writing of results.
	/// </summary>
	public static class WriteResults
	{
        /// <summary>
        /// One logger, named after this class, shared by every method here.
        /// </summary>
        public static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void ToFile(List<DamageResultsTableRow> damageResultsTableRows, string reportFile)
        {
            try
            {
                Log.DebugFormat("Writing {0} results to file: {1}", damageResultsTableRows.Count(), reportFile);
                // False means any existing file is overwritten rather than appended to; the using
                // block closes the writer even when an exception escapes.
                using (TextWriter tw = new StreamWriter(reportFile, false))
                {
                    string header = GetHeader();
                    tw.WriteLine(header);
                    tw.WriteLine(GetResultReportHeader());

                    foreach (var damageResultsTableRow in damageResultsTableRows)
                    {
					    tw.WriteLine(GetResultReportContent(damageResultsTableRow));
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), e);
                // Rethrowing keeps the original stack trace, so the caller still sees the failure
                // after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// Construct the results file header.
        /// </summary>
        private static string GetHeader()
        {
            Version version;
            // If the assembly version can't be read, the header falls back to the same line
            // without the version.
            try
            {
                version = Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format("Time: {0} \t Fatigue Manager: VERSION: {1}", DateTime.Now.ToString(CultureInfo.InvariantCulture), version);
            }
            catch (Exception)
            {
                return string.Format("Time: {0} \t Fatigue Manager", DateTime.Now.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// PadRight never truncates, so a value longer than its width pushes every later column to
        /// the right.
        /// </summary>
        public static string GetResultReportContent(DamageResultsTableRow keyValuePair)
        {
            // A null or empty load case name becomes 20 spaces, so the first column keeps its
            // width.
            string loadCase = string.IsNullOrEmpty(keyValuePair.LoadCaseName) ? string.Empty.PadRight(20) : keyValuePair.LoadCaseName.PadRight(20);
			return loadCase + " " +
				   keyValuePair.WindSpeedData.ToString(CultureInfo.InvariantCulture).PadRight(11) + " " +
				   keyValuePair.ElementName.PadRight(12) + " " +
				   keyValuePair.PositionNr.ToString().PadRight(15) + " " +
				   keyValuePair.SideDescription.PadRight(16) + " " +
			       keyValuePair.JointName.PadRight(10) + " " +
				   keyValuePair.HotspotNr.ToString().PadRight(14) + " " +
				   keyValuePair.DamageData.ToString(CultureInfo.InvariantCulture).PadRight(19);
        }

        public static string GetResultReportHeader()
        {
			return "Name".PadRight(21) + 
				   "Wind Speed".PadRight(12) +
				   "Element Name".PadRight(13) +
				   "Position number".PadRight(16) + 
				   "Side description".PadRight(17) +
				   "Joint name".PadRight(11) +
				   "Hotspot number".PadRight(15) +
				   "Damage".PadRight(20);
        }
	}
}

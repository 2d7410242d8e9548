using System;
using System.Reflection;
using log4net;
using Logger;
using GALDALOR.BRIX.Win.Toolbox;

namespace RainFlowAnalysis
{
    public static class Analyzer
    {
        private const string AnalysisKey = "WIND";
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Passed unchanged as the version with every checkout.
        /// </summary>
        private const double VersionNumber = 0;

        /// <summary>
        /// Checks out the licence for the analysis.
        /// </summary>
        /// <param name="message">The message returned by the licence handler.</param>
        /// <returns>True if the licence could be checked out.</returns>
        public static bool HasAnalysis(out string message)
        {
            Log.InfoFormat("Checking license for: {0}", AnalysisKey);

            LicenceHandler licenceHandler;
            // Starts as null, so the caller gets whatever the handler leaves here, possibly still
            // null.
            string m = null;

            try
            {
                licenceHandler = LicenceHandler.LicenceHandlerInstance;
                long result = licenceHandler.CheckOut(AnalysisKey, VersionNumber, ref m);
                Log.InfoFormat("#{0} Message: {1}", result, m);
                message = m;
                // Any result above zero counts as a successful checkout; zero and negative results
                // both mean the feature may not be used.
                return result > 0;
            }
            catch (Exception e)
            {
                Log.Error(e);
                Console.WriteLine(e);
                // Rethrowing keeps the original stack trace, and message stays unassigned for the
                // caller.
                throw;
            }
        }

    }
}

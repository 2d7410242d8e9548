/*
 * Collects, in input order, the numbers parsed from strings that Helpers.IsNumber accepts; an
 * empty input gives an empty list.
 */
using System.Collections.Generic;
using System.Reflection;
using Logger;
using log4net;

namespace NewDataMerger
{
    public static class SeriesReader
    {
        static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static IList<double> NumbersInLine(IEnumerable<string> strings)
        {
            Log.DebugFormat("Starting: {0}", MethodBase.GetCurrentMethod());
            IList<double> result = new List<double>();

            foreach (string s in strings)
            {
                double number;
                // Strings that Helpers.IsNumber rejects are dropped without logging.
                if (Helpers.IsNumber(s, out number))
                {
                    result.Add(number);
                }
            }

            return result;
        }
    }
}

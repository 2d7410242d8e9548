/*
 * Plain data holder with four read-write properties and no validation; doubles start at zero, the
 * string at null.
 */
namespace GALDALOR.Sesam.Wind.CloudData
{
    public class Context
    {
        public double SumOfOccurrences { get; set; }

        public double NumberOfOccurrences { get; set; }

        public string PropertyProbabilityMode { get; set; }

        public double AccumulateResultsYears { get; set; }
    }
}

/*
 * Adds up elapsed time for three operations and prints the totals. Each increment is divided by
 * 1000 before it is added, and the totals are printed labelled as seconds.
 */
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    class TimingResults
    {
        double theTimeInGetMaximalDeflection, theTimeInGetNodeResultData, theTimeInGres73;

        /// <summary>
        /// Setting this property only adds to the total. For example, setting 2500 adds 2.5.
        /// </summary>
        internal double IncrementTimeInGetMaximalDeflection { set { theTimeInGetMaximalDeflection += value / 1000.0; } }
        internal double IncrementTimeInGetNodeResultData { set { theTimeInGetNodeResultData += value / 1000.0; } }
        internal double IncrementTimeInGres73 { set { theTimeInGres73 += value / 1000.0; } }

        internal void Print(StreamWriter anSW)
        {
            anSW.WriteLine(" ");
            // A total is printed only when it is positive, so operations that never ran are left
            // out.
            if (theTimeInGetMaximalDeflection > 0) { anSW.WriteLine("GetMaximalDeflection time[s] = " + theTimeInGetMaximalDeflection.ToString()); }
            if (theTimeInGetNodeResultData > 0) { anSW.WriteLine("GetNodeResultData    time[s] = " + theTimeInGetNodeResultData.ToString()); }
            if (theTimeInGres73 > 0) { anSW.WriteLine("gres73               time[s] = " + theTimeInGres73.ToString()); }
            anSW.WriteLine(" ");
        }

    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the marine growth rows (MGRW records).
    /// </summary>
    public class GetMGRW : InpRecordReader<List<Tuple<double, double, double, double, double, int, double>>>
    {
        protected override List<Tuple<double, double, double, double, double, int, double>> Read(string wajacInpFile)
        {
            return InpRecords.Read(wajacInpFile, "MGRW").Where(v => v.Length >= 7)
                .Select(v => Tuple.Create(v[0], v[1], v[2], v[3], v[4], (int)v[5], v[6])).ToList();
        }
    }
}

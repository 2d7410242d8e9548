using System;
using System.Collections.Generic;
using System.Linq;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the elements of each growth set (MEMGRW records).
    /// </summary>
    public class GetMEMGRW : InpRecordReader<List<Tuple<int, int, int, int, int, int>>>
    {
        protected override List<Tuple<int, int, int, int, int, int>> Read(string wajacInpFile)
        {
            return InpRecords.Read(wajacInpFile, "MEMGRW")
                .Select(v => v.Select(x => (int)x).Concat(Enumerable.Repeat(0, 6)).ToArray())
                .Select(v => Tuple.Create(v[0], v[1], v[2], v[3], v[4], v[5])).ToList();
        }
    }
}

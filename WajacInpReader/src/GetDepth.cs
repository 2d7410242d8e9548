using System;
using System.Collections.Generic;
using System.Linq;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the water depth (DEPTH record), 0 when the file has none.
    /// </summary>
    public class GetDepth : InpRecordReader<double>
    {
        protected override double Read(string wajacInpFile)
        {
            return InpRecords.ReadValue(wajacInpFile, "DEPTH", 0);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the water density (RHO record), 0 when the file has none.
    /// </summary>
    public class GetRHO : InpRecordReader<double>
    {
        protected override double Read(string wajacInpFile)
        {
            return InpRecords.ReadValue(wajacInpFile, "RHO", 0);
        }
    }
}

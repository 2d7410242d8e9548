using System;
using System.Collections.Generic;
using System.Linq;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the z of the mudline: still water level is z = 0, so it lies the water depth (DEPTH
    /// record) below it.
    /// </summary>
    public class GetMudline : InpRecordReader<double>
    {
        protected override double Read(string wajacInpFile)
        {
            return -InpRecords.ReadValue(wajacInpFile, "DEPTH", 0);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the water depth (DEPTH record), 0 when the file has none. Start returns at once; the
    /// result arrives through NotifyCompleteEvent, raised on a new thread.
    /// </summary>
    public class GetDepth
    {
        public delegate void NotifyComplete(double depth);
        public event NotifyComplete NotifyCompleteEvent;

        public void Start(string wajacInpFile)
        {
            var thread = new Thread(() => ThreadStarter(wajacInpFile));
            thread.Start();
        }

        private void ThreadStarter(string wajacInpFile)
        {
            var result = Read(wajacInpFile);
            if (NotifyCompleteEvent != null) NotifyCompleteEvent(result);
        }

        public static double Read(string wajacInpFile)
        {
            return InpRecords.ReadValue(wajacInpFile, "DEPTH", 0);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the z of the mudline: still water level is z = 0, so it lies the water depth (DEPTH
    /// record) below it. Start returns at once; the result arrives through NotifyCompleteEvent,
    /// raised on a new thread.
    /// </summary>
    public class GetMudline
    {
        public delegate void NotifyComplete(double mudline);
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
            return -InpRecords.ReadValue(wajacInpFile, "DEPTH", 0);
        }
    }
}

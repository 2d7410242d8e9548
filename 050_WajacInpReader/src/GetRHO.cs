using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the water density (RHO record), 0 when the file has none. Start returns at once; the
    /// result arrives through NotifyCompleteEvent, raised on a new thread.
    /// </summary>
    public class GetRHO
    {
        public delegate void NotifyComplete(double rho);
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
            return InpRecords.ReadValue(wajacInpFile, "RHO", 0);
        }
    }
}

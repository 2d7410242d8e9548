using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the marine growth rows (MGRW records). Start returns at once; the result arrives
    /// through NotifyCompleteEvent, raised on a new thread.
    /// </summary>
    public class GetMGRW
    {
        public delegate void NotifyComplete(List<Tuple<double, double, double, double, double, int, double>> mgrw);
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

        public static List<Tuple<double, double, double, double, double, int, double>> Read(string wajacInpFile)
        {
            return InpRecords.Read(wajacInpFile, "MGRW").Where(v => v.Length >= 7)
                .Select(v => Tuple.Create(v[0], v[1], v[2], v[3], v[4], (int)v[5], v[6])).ToList();
        }
    }
}

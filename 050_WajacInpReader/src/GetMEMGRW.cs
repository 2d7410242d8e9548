using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WajacInpReader
{
    /// <summary>
    /// Reads the elements of each growth set (MEMGRW records). Start returns at once; the result
    /// arrives through NotifyCompleteEvent, raised on a new thread.
    /// </summary>
    public class GetMEMGRW
    {
        public delegate void NotifyComplete(List<Tuple<int, int, int, int, int, int>> memgrw);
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

        public static List<Tuple<int, int, int, int, int, int>> Read(string wajacInpFile)
        {
            return InpRecords.Read(wajacInpFile, "MEMGRW")
                .Select(v => v.Select(x => (int)x).Concat(Enumerable.Repeat(0, 6)).ToArray())
                .Select(v => Tuple.Create(v[0], v[1], v[2], v[3], v[4], v[5])).ToList();
        }
    }
}

using System.Threading;

namespace WajacInpReader
{
    /// <summary>
    /// A reader of one kind of WAJAC.INP record. Start returns at once; the result of Read arrives
    /// through NotifyCompleteEvent, raised on a new thread.
    /// </summary>
    public abstract class InpRecordReader<T>
    {
        public delegate void NotifyComplete(T result);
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

        protected abstract T Read(string wajacInpFile);
    }
}

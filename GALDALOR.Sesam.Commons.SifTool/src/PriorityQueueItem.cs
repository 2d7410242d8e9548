/*
 * Immutable pairing of a value with its priority. Because the constructor is internal, code
 * outside this assembly can only read items, though default still yields empty ones.
 */
using System;
using System.Runtime.InteropServices;

namespace GALDALOR.Sesam.Commons.SifTool
{
    [Serializable]
    [ComVisible(false)]
    public struct PriorityQueueItem<TValue, TPriority>
    {
        private TValue _value;
        private TPriority _priority;

        public TValue Value
        {
            get { return _value; }
        }

        public TPriority Priority
        {
            get { return _priority; }
        }

        internal PriorityQueueItem(TValue val, TPriority pri)
        {
            _value = val;
            _priority = pri;
        }
    }
}

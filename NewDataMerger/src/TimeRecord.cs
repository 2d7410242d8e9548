/*
 * Pairs a sample time, fixed once constructed, with a Record of values that must be non-null at
 * construction but can be replaced later.
 */
using System;

namespace NewDataMerger
{
    public class TimeRecord
    {
        public double Time { get; private set; }
        public Record Record { get; set; }

        public TimeRecord(double time, Record load)
        {
            if (load == null)
            {
                throw new ArgumentNullException();
            }

            Time = time;
            Record = load;
        }
    }
}

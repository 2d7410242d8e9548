/*
 * Holds a discretization as two validated ranges: a time range of doubles and an index range of
 * integers, each given as a start, increment and end. IncrementedTime and IncrementedIndex pass
 * their values to the generic IncrementedQuantity base. They then reject any range whose end lies
 * before its start or whose increment is not positive, logging the values and throwing
 * ArgumentOutOfRangeException. The outer constructor only logs and stores the two ranges.
 */
using System;
using System.Reflection;
using log4net;
using Logger;

namespace NewDataMerger
{
    public class Discretization
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Discretization(IncrementedTime time, IncrementedIndex index)
        {
            Log.DebugFormat(
                "{0}(Time from/to: {1}/{2}, Index from/to: {3}/{4})",
                MethodBase.GetCurrentMethod(),
                time.Start,
                time.End,
                index.Start,
                index.End);
            Time = time;
            Index = index;
        }

        public IncrementedTime Time { get; private set; }

        public IncrementedIndex Index { get; private set; }

        public class IncrementedTime : IncrementedQuantity<double>
        {
            public IncrementedTime(double start, double increment, double end)
                : base(start, increment, end)
            {
                // The base constructor has already stored the values, but a throw here means the
                // caller never gets the object. Example: (0, 0.5, 10) passes, while (0, 0, 10) and
                // (10, 1, 0) throw.
                if (end < start || increment <= 0.0)
                {
                    Log.ErrorFormat(
                        "{0} (end < start || increment <= 0):  ({1} < {2}|| {3} <= 0) Increment can not be zero.",
                        MethodBase.GetCurrentMethod(),
                        end,
                        start,
                        increment);
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public class IncrementedIndex : IncrementedQuantity<int>
        {
            public IncrementedIndex(int start, int increment, int end)
                : base(start, increment, end)
            {
                if (end < start || increment <= 0)
                {
                    Log.ErrorFormat(
                        "{0} (end < start || increment <= 0):  ({1} < {2}|| {3} <= 0)",
                        MethodBase.GetCurrentMethod(),
                        end,
                        start,
                        increment);
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public class IncrementedQuantity<T>
        {
            public IncrementedQuantity(T start, T increment, T end)
            {
                Start = start;
                Increment = increment;
                End = end;
            }

            /// <summary>
            /// Start and End have public setters, so later changes bypass the constructor check.
            /// </summary>
            public T Start { get; set; }

            public T Increment { get; private set; }

            public T End { get; set; }
        }
    }
}

/*
 * Wraps a list of doubles as a read-only, indexable sequence. Record copies the given values into
 * its own list and hands itself to the shared SequenceEnumerator. That enumerator walks any
 * ICountAndIndexable by position: it starts before the first item, MoveNext steps forward until
 * Count is reached, and Current reads by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NewDataMerger
{
    public class Record : Sequence<Record, double>, ICountAndIndexable<double>
    {
        readonly IList<double> _record;
        public Record(IEnumerable<double> record)
        {
            if (record == null)
            {
                // A null input is rejected here, so Count and the indexer always have a list.
                throw new ArgumentNullException();
            }
            _record = new List<double>(record);
        }
        public override IEnumerator<double> GetEnumerator()
        {
            return new SequenceEnumerator(this);
        }
        public int Count => _record.Count;
        public double this[int index] => _record[index];
    }

    public abstract class Sequence<T, U> : IEnumerable<U> where T : ICountAndIndexable<U>
    {
        public abstract IEnumerator<U> GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        protected class SequenceEnumerator : IEnumerator<U>
        {
            private readonly T _sequence;
            private int _index;
            public SequenceEnumerator(T sequence)
            {
                _sequence = sequence;
                _index = -1;
            }
            public U Current => _sequence[_index];
            object IEnumerator.Current => Current;
            public void Reset()
            {
                _index = -1;
            }
            public bool MoveNext()
            {
                _index++;
                return _index < _sequence.Count;
            }
            public void Dispose()
            {
            }
        }
    }
}

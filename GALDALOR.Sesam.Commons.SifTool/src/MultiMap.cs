/*
 * Groups values under integer-pair keys, keeping every value added for a key in insertion order,
 * and enumerates those lists in key order. Reading a missing key returns a new empty list that is
 * not stored, so adding to it leaves the map unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace GALDALOR.Sesam.Commons.SifTool
{
    public class MultiMap<TV>
    {
        private readonly SortedDictionary<ComparablePair<int>, List<TV>> dictionary = new SortedDictionary<ComparablePair<int>, List<TV>>();

        public void Add(ComparablePair<int> key,TV value)
        {
            List<TV> list;
            // A key seen before gets the value appended to its list; otherwise a one-element list
            // is stored.
            if ( dictionary.TryGetValue(key,out list))
            {
                list.Add(value);
                return;
            }
            list  = new List<TV> {value};
            dictionary[key] = list;
        }

        public IEnumerable<ComparablePair<int>> Keys
        {
            get
            {
                return (dictionary.Keys);
            }
        }

        public List<TV> this[ComparablePair<int> key]
        {
            get
            {
                List<TV> list;
                return (dictionary.TryGetValue(key,out list) ? list : new List<TV>());
            }
        }


       public IEnumerator<List<TV>> GetEnumerator()
        {
            return dictionary.Select(kvp => kvp.Value).GetEnumerator();
        }

        public int Count {
            get { return dictionary.Count; }
        }
    }
}

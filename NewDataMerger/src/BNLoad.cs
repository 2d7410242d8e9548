/*
 * Flattens a node load into doubles: the record time, the load type, two 0.0 slots, the node id
 * and the point count, then each point of the record, ready for ToArray.
 */
using System.Collections.Generic;
using System.Linq;

namespace NewDataMerger
{
    public class BNLoad
    {
        private readonly IList<double> _values;

        public BNLoad(int nodeId, int loadType, TimeRecord record)
        {
            NodeId = nodeId;
            LoadType = loadType;
            TimeRecord = record;
            _values = new List<double>
                          {record.Time, LoadType, 0.0, 0.0, NodeId, TimeRecord.Record.Count};
            foreach (var point in record.Record)
            {
                _values.Add(point);
            }
            Time = record.Time;
        }

        public int NodeId { get; private set; }

        public int LoadType { get; private set; }

        public TimeRecord TimeRecord { get; set; }

        /// <summary>
        /// Setting Time later does not change the first list entry, which keeps the record's time.
        /// </summary>
        public double Time { get; set; }

        public double[] ToArray()
        {
            return _values.ToArray();
        }
    }
}

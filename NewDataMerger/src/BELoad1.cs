/*
 * Packs one element load into a flat list of doubles. The list holds nine header values first: the
 * record time, load type, a 0.0 slot, option, element id, the two positions, the point count and
 * the station. Every point of the TimeRecord follows. The first constructor takes the header
 * values as arguments, while the second copies them from an existing load and pairs them with a
 * new record. ToArray hands out a copy of the list, and GetValues exposes the list itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace NewDataMerger
{
    public class BELoad1
    {
        /// <summary>
        /// Built once in the constructor; only indexes 5 and 6 are changed afterwards, by the
        /// SetPosition…InValuesList methods.
        /// </summary>
        private readonly IList<double> _values;

        public BELoad1(int elementId, int loadType, int option, double position1, double position2, int station, TimeRecord record)
        {
            ElementId = elementId;
            LoadType = loadType;
            Option = option;
            Position1 = position1;
            Position2 = position2;
            Station = station;
            TimeRecord = record;
            // Example: a record at time 2.5 with points {10, 20} gives {2.5, LoadType, 0.0,
            // Option, ElementId, Position1, Position2, 2, Station, 10, 20}.
            _values = new List<double>
                          {record.Time, LoadType, 0.0, Option, ElementId, Position1, Position2, TimeRecord.Record.Count, Station};
            foreach(var point in TimeRecord.Record)
            {
                _values.Add(point);
            }
            Time = record.Time;
        }

        /// <summary>
        /// Only the scalar fields come from the source load; the record and the value list are
        /// built fresh from the record argument.
        /// </summary>
        public BELoad1(BELoad1 takeTheBasicDataFromThis, TimeRecord record)
        {
            ElementId = takeTheBasicDataFromThis.ElementId;
            LoadType = takeTheBasicDataFromThis.LoadType;
            Option = takeTheBasicDataFromThis.Option;
            Position1 = takeTheBasicDataFromThis.Position1;
            Position2 = takeTheBasicDataFromThis.Position2;
            Station = takeTheBasicDataFromThis.Station;
            TimeRecord = record;
            _values = new List<double>
                          {record.Time, LoadType, 0.0, Option, ElementId, Position1, Position2, TimeRecord.Record.Count, Station};
            foreach (var point in TimeRecord.Record)
            {
                _values.Add(point);
            }
            Time = record.Time;
        }

        public int ElementId { get; private set; }

        public int LoadType { get; private set; }

        public int Option { get; private set; }

        /// <summary>
        /// Setting this property does not touch the value list; SetPosition1InValuesList must be
        /// called to change index 5.
        /// </summary>
        public double Position1 { get; set; }

        public void SetPosition1InValuesList(double position1)
        {
            const int position1position = 5;
            _values[position1position] = position1;
        }

        public void SetPosition2InValuesList(double position2)
        {
            const int position2position = 6;
            _values[position2position] = position2;
        }

        public double Position2 { get; set; }

        public int Station { get; private set; }

        public TimeRecord TimeRecord { get; set; }

        public double Time { get; private set; }

        /// <summary>
        /// Returns the live list, so edits made through it change what ToArray returns later.
        /// </summary>
        public IList<double> GetValues()
        {
            return _values;
        }

        public double[] ToArray()
        {
            return _values.ToArray();
        }
    }
}

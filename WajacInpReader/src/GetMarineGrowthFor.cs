using System;
using System.Collections.Generic;
using System.Linq;

namespace WajacInpReader
{
    /// <summary>
    /// The marine growth thickness on an element, from the MGRW rows and the MEMGRW element lists:
    /// the element's growth set is the first MEMGRW record that lists it, and at a height above the
    /// mudline the thickness is interpolated linearly in the MGRW row of that set whose height
    /// range holds it. An element in no set, or a height outside every row, has no growth.
    /// </summary>
    public class GetMarineGrowthFor
    {
        private readonly List<Tuple<double, double, double, double, double, int, double>> _mgrw;
        private readonly List<Tuple<int, int, int, int, int, int>> _memgrw;

        public GetMarineGrowthFor(List<Tuple<double, double, double, double, double, int, double>> mgrw, List<Tuple<int, int, int, int, int, int>> memgrw)
        {
            _mgrw = mgrw;
            _memgrw = memgrw;
        }

        /// <summary>The growth thickness at the two ends of a beam element.</summary>
        public Tuple<double, double> TwoNodedBeam(int elementNumber, double z1AboveMudline, double z2AboveMudline)
        {
            var set = _memgrw.FirstOrDefault(m => new[] { m.Item2, m.Item3, m.Item4, m.Item5, m.Item6 }.Contains(elementNumber));
            if (set == null)
            {
                return Tuple.Create(0.0, 0.0);
            }
            return Tuple.Create(Thickness(set.Item1, z1AboveMudline), Thickness(set.Item1, z2AboveMudline));
        }

        private double Thickness(int set, double z)
        {
            var row = _mgrw.FirstOrDefault(r => r.Item6 == set && r.Item1 <= z && z <= r.Item2);
            if (row == null)
            {
                return 0.0;
            }
            return row.Item2 > row.Item1 ? row.Item3 + (row.Item4 - row.Item3) * (z - row.Item1) / (row.Item2 - row.Item1) : row.Item3;
        }
    }
}

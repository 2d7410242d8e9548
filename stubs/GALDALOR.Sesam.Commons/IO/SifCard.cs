// Stand-in for the maker's Sesam interface-file library (GALDALOR.Sesam.Commons.IO.SifCard):
// one card of a formatted Sesam interface file (FEM/SIF): its name and its numeric fields in
// file order, continuation lines merged. Text lines that follow a card (DATE, TDxxxx) are kept
// as they stand, so that a card read and written again is unchanged.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GALDALOR.Sesam.Commons.IO
{
    public class SifCard
    {
        public SifCard(string ident, double[] data)
            : this(ident, data, new List<string>())
        {
        }

        internal SifCard(string ident, double[] data, List<string> textLines)
        {
            Ident = ident;
            Data = data;
            TextLines = textLines;
        }

        public string Ident { get; private set; }

        public double[] Data { get; private set; }

        internal List<string> TextLines { get; private set; }

        public override string ToString()
        {
            return Ident + " " + string.Join(" ", Data.Select(d => d.ToString(CultureInfo.InvariantCulture)));
        }
    }
}

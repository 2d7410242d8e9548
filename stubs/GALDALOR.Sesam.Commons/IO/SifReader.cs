// Stand-in for the maker's Sesam interface-file library (GALDALOR.Sesam.Commons.IO.SifReader):
// reads the cards of a formatted Sesam interface file (FEM/SIF). A card starts with its name in
// the first 8 columns, followed by numeric fields of 16 columns (4 a line, E-format); the lines
// after it with a blank name field continue it. A continuation line that holds no numbers is a
// text line of the card (DATE, TDxxxx names) and is kept as it stands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GALDALOR.Sesam.Commons.IO
{
    public class SifReader
    {
        private const int NameWidth = 8;
        private readonly StreamReader _reader;
        private string _nextLine;

        public SifReader(Stream stream)
        {
            _reader = new StreamReader(stream);
            _nextLine = _reader.ReadLine();
        }

        /// <summary>Returns the next card, or null at the end of the file.</summary>
        public SifCard ReadCard()
        {
            while (_nextLine != null && _nextLine.Trim().Length == 0)
                _nextLine = _reader.ReadLine();
            if (_nextLine == null)
                return null;

            string first = _nextLine;
            string ident = first.Substring(0, Math.Min(NameWidth, first.Length)).Trim();
            var data = new List<double>();
            var textLines = new List<string>();
            AddNumbers(first, data);

            _nextLine = _reader.ReadLine();
            while (_nextLine != null && IsContinuation(_nextLine))
            {
                if (textLines.Count > 0 || !AddNumbers(_nextLine, data))
                    textLines.Add(_nextLine);
                _nextLine = _reader.ReadLine();
            }
            return new SifCard(ident, data.ToArray(), textLines);
        }

        public void Close()
        {
            _reader.Close();
        }

        private static bool IsContinuation(string line)
        {
            return line.Length > 0 && line.Substring(0, Math.Min(NameWidth, line.Length)).Trim().Length == 0;
        }

        /// <summary>
        /// Adds the numeric fields of a line to data; false (and nothing added) when a field of
        /// the line is no number.
        /// </summary>
        private static bool AddNumbers(string line, List<double> data)
        {
            if (line.Length <= NameWidth)
                return true;
            var values = new List<double>();
            foreach (string field in line.Substring(NameWidth).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                double value;
                if (!double.TryParse(field, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return false;
                values.Add(value);
            }
            data.AddRange(values);
            return true;
        }
    }
}

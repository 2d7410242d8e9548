// Stand-in for the maker's Sesam interface-file library (GALDALOR.Sesam.Commons.IO.SifWriter):
// writes cards in the formatted Sesam interface-file layout that SifReader reads: the name in
// an 8-column field, the values in 16-column E-format fields (0.00000000E+00), 4 a line, the
// last line filled with zeros, continuation lines with a blank name field, then the card's
// text lines as they were read.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace GALDALOR.Sesam.Commons.IO
{
    public class SifWriter : IDisposable
    {
        private const int FieldsPerLine = 4;
        private readonly StreamWriter _writer;

        public SifWriter(Stream stream)
        {
            _writer = new StreamWriter(stream, new UTF8Encoding(false));
        }

        public void WriteCard(SifCard card)
        {
            int lines = Math.Max(1, (card.Data.Length + FieldsPerLine - 1) / FieldsPerLine);
            for (int line = 0; line < lines; line++)
            {
                var text = new StringBuilder((line == 0 ? card.Ident : "").PadRight(8));
                for (int field = 0; field < FieldsPerLine; field++)
                {
                    int index = line * FieldsPerLine + field;
                    double value = index < card.Data.Length ? card.Data[index] : 0.0;
                    text.Append(value.ToString("0.00000000E+00", CultureInfo.InvariantCulture).PadLeft(16));
                }
                _writer.WriteLine(text.ToString());
            }
            foreach (string textLine in card.TextLines)
                _writer.WriteLine(textLine);
        }

        public void Flush()
        {
            _writer.Flush();
        }

        public void Close()
        {
            _writer.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALDALOR.Sesam.Commons.IO;
using SestraInputCreator;
using Xunit;

namespace SesamWind.Tests
{
    public class UpdateT21FemTests
    {
        private const string T21Fem =
            "IDENT     2.00000000E+00  2.10000000E+01  0.00000000E+00  0.00000000E+00\n" +
            "DATE      1.00000000E+00  0.00000000E+00  1.00000000E+00  7.20000000E+01\n" +
            "        DATE:     14-12-2026          TIME:         03:00:00            \n" +
            "GNODE     1.00000000E+00  1.00000000E+00  6.00000000E+00  1.23456000E+05\n" +
            "BSELL     1.00000000E+00  1.00000000E+00  0.00000000E+00  0.00000000E+00\n" +
            "          1.00000000E+00  1.00000000E+00  0.00000000E+00  0.00000000E+00\n" +
            "BSELL     2.00000000E+00  1.00000000E+00  0.00000000E+00  0.00000000E+00\n" +
            "          2.00000000E+00  1.00000000E+00  0.00000000E+00  0.00000000E+00\n" +
            "IEND      0.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00\n";

        private static List<SifCard> ReadAll(string path)
        {
            var cards = new List<SifCard>();
            var reader = UpdateT21Fem.GetSifReader(path);
            for (var card = reader.ReadCard(); card != null; card = reader.ReadCard())
                cards.Add(card);
            reader.Close();
            return cards;
        }

        // Pile reduction: the BSELL cards of the T21 file are replaced by one card per node
        // index of the range, IEND stays last, and every other card passes through unchanged.
        [Fact]
        public void AddBSellCardsWritesOneCardPerIndexBeforeIend()
        {
            string dir = TestFolder.Create();
            string inFile = Path.Combine(dir, "P T21.FEM"), outFile = Path.Combine(dir, "out T21.FEM");
            File.WriteAllText(inFile, T21Fem);

            UpdateT21Fem.AddBSellCards(inFile, outFile, 3, 5);
            // The input is released.
            File.Open(inFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();

            var cards = ReadAll(outFile);
            Assert.Equal(new[] { "IDENT", "DATE", "GNODE", "BSELL", "BSELL", "BSELL", "IEND" }, cards.Select(c => c.Ident));
            Assert.Equal(new double[] { 4, 1, 0, 0, 4, 1, 0, 0 }, cards[4].Data);
            Assert.Equal(new double[] { 1, 1, 6, 123456 }, cards[2].Data);
            Assert.Contains("DATE:     14-12-2026", File.ReadAllText(outFile));
            Assert.Equal(3, UpdateT21Fem.NumberOfBsellCards(UpdateT21Fem.GetSifReader(outFile)));
        }

        [Fact]
        public void RemoveAllBSellCardsKeepsTheRest()
        {
            string dir = TestFolder.Create();
            string inFile = Path.Combine(dir, "P T21.FEM"), outFile = Path.Combine(dir, "out T21.FEM");
            File.WriteAllText(inFile, T21Fem);
            Assert.Equal(2, UpdateT21Fem.NumberOfBsellCards(UpdateT21Fem.GetSifReader(inFile)));
            // An older, longer output file is replaced whole.
            File.WriteAllText(outFile, T21Fem + T21Fem);

            UpdateT21Fem.RemoveAllBSellCards(inFile, outFile);

            Assert.Equal(new[] { "IDENT", "DATE", "GNODE", "IEND" }, ReadAll(outFile).Select(c => c.Ident));
        }
    }
}

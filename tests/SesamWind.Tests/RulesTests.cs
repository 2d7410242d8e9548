using System;
using System.Globalization;
using System.IO;
using System.Linq;
using NewDataMerger;
using Xunit;

namespace SesamWind.Tests
{
    // The rules the pipeline's file steps rest on: each test writes tiny Sesam files into its own
    // temp folder, runs the folder's code and checks the cards it writes.
    public class RulesTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "RulesTests_" + Guid.NewGuid().ToString("N"));

        public RulesTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // One 15-wide field of a fixed-format card, e.g. 12 -> " 1.20000000E+01".
        static string F(double d)
        {
            return d.ToString("0.00000000E+00", CultureInfo.InvariantCulture).PadLeft(15);
        }

        string Write(string name, params string[] lines)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        const string Iend = "IEND      0.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00";

        static string[] BnLoad(double lc, double node, params double[] v)
        {
            return new[]
            {
                "BNLOAD   " + F(lc) + " " + F(1) + " " + F(0) + " " + F(0),
                "         " + F(node) + " " + F(6) + " " + F(v[0]) + " " + F(v[1]),
                "         " + F(v[2]) + " " + F(v[3]) + " " + F(v[4]) + " " + F(v[5])
            };
        }

        static string[] BeLoad1(double lc, double element, double pa, double pb, double x, double e, double gy, double gz)
        {
            return new[]
            {
                "BELOAD1  " + F(lc) + " " + F(1) + " " + F(0) + " " + F(0),
                "         " + F(element) + " " + F(pa) + " " + F(pb) + " " + F(6),
                "         " + F(0) + " " + F(0) + " " + F(1) + " " + F(x),
                "         " + F(e) + " " + F(gy) + " " + F(gz) + " " + F(0)
            };
        }

        // A wave run: the S file (TILO option 2: start, step, end; LCOM: first, step, last case),
        // the L file with one element and one node load for cases 1 and 2, and a wind file.
        string[] WriteWaveAndWind(double waveEnd)
        {
            Write("w_withWave_S1.FEM",
                "IDENT     1.00000000E+00",
                "TILO 1.000     0.000     2.000     0.000     0.500" + waveEnd.ToString("0.000", CultureInfo.InvariantCulture).PadLeft(10),
                "LCOM   1.0       0.0       2.0       1.0       1.0       2.0",
                Iend);
            var waveCards = new[] { "IDENT     1.00000000E+00" }
                .Concat(BeLoad1(1, 5, 10, 20, 2, 4, 6, 8)).Concat(BeLoad1(2, 5, 30, 40, 2, 8, 10, 12))
                .Concat(BnLoad(1, 7, 2, 0, 0, 0, 0, 4)).Concat(BnLoad(2, 7, 4, 0, 0, 0, 0, 8)).ToArray();
            Write("w_withWave_L1.FEM", waveCards.Concat(new[] { Iend }).ToArray());
            Write("wind.txt", "# time Fx Fy Fz Mx My Mz", "0 1 2 3 4 5 6", "0.5 3 4 5 6 7 8");
            return waveCards;
        }

        string[] Merge(double increment)
        {
            string message;
            var merger = new Merger("w_withWave_L1", _dir, 9, Path.Combine(_dir, "wind.txt"), increment, 0, 0.5, false, 9.81);
            Assert.True(merger.StartMerging(out message), message);
            Assert.Equal("OK", message);
            return File.ReadAllLines(Path.Combine(_dir, "w_withWave_new_L1.FEM"));
        }

        // NewDataMerger: same wave and merge step -> the wave cards are copied and the wind loads on the
        // node follow as load cases 1..n, then IEND.
        [Fact]
        public void MergerCopiesWaveCardsAndAddsWindLoadsWhenStepsMatch()
        {
            var waveCards = WriteWaveAndWind(0.5);

            var expected = waveCards.Concat(BnLoad(1, 9, 1, 2, 3, 4, 5, 6)).Concat(BnLoad(2, 9, 3, 4, 5, 6, 7, 8))
                .Concat(new[] { Iend });
            Assert.Equal(expected, Merge(0.5));
        }

        // NewDataMerger: a finer merge step -> wave cards are renumbered and interpolated between the wave
        // steps, wind loads are sampled at the new step, and the new S file carries the new step
        // and case count.
        [Fact]
        public void MergerInterpolatesLoadCardsWhenStepsDiffer()
        {
            WriteWaveAndWind(0.5);

            var expected = new[] { "IDENT     1.00000000E+00" }
                .Concat(BeLoad1(1, 5, 10, 20, 2, 4, 6, 8)).Concat(BeLoad1(2, 5, 20, 30, 2, 6, 8, 10)).Concat(BeLoad1(3, 5, 30, 40, 2, 8, 10, 12))
                .Concat(BnLoad(1, 7, 2, 0, 0, 0, 0, 4)).Concat(BnLoad(2, 7, 3, 0, 0, 0, 0, 6)).Concat(BnLoad(3, 7, 4, 0, 0, 0, 0, 8))
                .Concat(BnLoad(1, 9, 1, 2, 3, 4, 5, 6)).Concat(BnLoad(2, 9, 2, 3, 4, 5, 6, 7)).Concat(BnLoad(3, 9, 3, 4, 5, 6, 7, 8))
                .Concat(new[] { Iend });
            Assert.Equal(expected, Merge(0.25));

            var sFile = File.ReadAllLines(Path.Combine(_dir, "w_withWave_new_S1.FEM"));
            Assert.Contains("TILO 1.000     0.000     2.000     0.000     0.250     0.500", sFile);
            Assert.Contains("LCOM   1.0       0.0       2.0       1.0       1.0       3.0", sFile);
        }

        // NewDataMerger: a wave run shorter than the simulation length is refused with its message.
        [Fact]
        public void MergerRefusesWaveFileShorterThanSimulationLength()
        {
            WriteWaveAndWind(0.25);
            string message;
            var merger = new Merger("w_withWave_L1", _dir, 9, Path.Combine(_dir, "wind.txt"), 0.25, 0, 0.5, false, 9.81);

            Assert.False(merger.StartMerging(out message));
            Assert.StartsWith("The wave file length is 0.25sec. Shorter than the required length of 0.5 sec.", message);
            Assert.False(File.Exists(Path.Combine(_dir, "w_withWave_new_L1.FEM")));
        }

        // NewDataMerger: a wave card that cannot be read fails the merge instead of leaving a cut-off file
        // reported as merged.
        [Fact]
        public void MergerReportsAWaveCardItCannotRead()
        {
            WriteWaveAndWind(0.5);
            Write("w_withWave_L1.FEM", "IDENT     1.00000000E+00", "BELOAD1   bad", Iend);
            string message;
            var merger = new Merger("w_withWave_L1", _dir, 9, Path.Combine(_dir, "wind.txt"), 0.25, 0, 0.5, false, 9.81);

            Assert.False(merger.StartMerging(out message));
            Assert.NotEqual("OK", message);
        }

        // GravityCard: one BGRAV card per load case goes in before IEND, which stays last.
        [Fact]
        public void GravityCardsAreAddedBeforeIend()
        {
            var file = Write("T1.FEM", "IDENT     1.00000000E+00", Iend);

            Assert.True(GravityCard.AddGravityCard.AddBgravCards(file, 2, 9.81));

            Assert.Equal(new[]
            {
                "IDENT     1.00000000E+00",
                "BGRAV    " + F(1) + "  0.00000000E+00  0.00000000E+00  0.00000000E+00",
                "          0.00000000E+00  0.00000000E+00 " + F(9.81),
                "BGRAV    " + F(2) + "  0.00000000E+00  0.00000000E+00  0.00000000E+00",
                "          0.00000000E+00  0.00000000E+00 " + F(9.81),
                Iend
            }, File.ReadAllLines(file));
        }

        // ModifyInputFiles: the boundary cards go in before IEND; the new transformation takes the next number
        // after the highest GUNIVEC/BNTRCOS, and a gravity below 0.001 writes no BGRAV.
        [Fact]
        public void BoundaryCardsAreAddedToTheModelFile()
        {
            var model = Write("T1.FEM",
                "GUNIVEC   3.00000000E+00  0.00000000E+00  0.00000000E+00  1.00000000E+00",
                "BNTRCOS   5.00000000E+00  1.00000000E+00  0.00000000E+00  0.00000000E+00",
                Iend);
            var modified = Path.Combine(_dir, "T1_mod.FEM");

            Assert.True(ModifyInputFiles.ModelFile.AddBnbcdAndBndofCards(model, 12, 9.81, modified));

            var lines = File.ReadAllLines(modified);
            Assert.Equal(new[]
            {
                "BNTRCOS  " + F(6) + "  1.00000000E+00  0.00000000E+00  0.00000000E+00",
                "          0.00000000E+00 -1.00000000E+00  0.00000000E+00  0.00000000E+00",
                "          0.00000000E+00 -1.00000000E+00",
                "BNBCD    " + F(12) + "  6.00000000E+00  4.00000000E+00  4.00000000E+00",
                "          4.00000000E+00  4.00000000E+00  4.00000000E+00  4.00000000E+00",
                "BNDOF    " + F(12) + " " + F(6) + " " + F(6),
                "BGRAV     1.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00",
                "          0.00000000E+00  0.00000000E+00 " + F(9.81),
                Iend
            }, lines.Skip(2));

            Assert.True(ModifyInputFiles.ModelFile.AddBnbcdAndBndofCards(model, 12, 0.0005, modified));
            lines = File.ReadAllLines(modified);
            Assert.Equal(9, lines.Length);
            Assert.DoesNotContain(lines, l => l.StartsWith("BGRAV"));
        }

        // SpliceInputCreator: splice.inp gets the new prefix, the new number of load vectors and a load section
        // written afresh for that number, ending with the end marker.
        [Fact]
        public void SpliceInputGetsPrefixAndLoadVectors()
        {
            var splice = Write("Splice.inp",
                "SPLICE INPUT",
                "NAME AND FORMAT OF MATRIX INTERFACE FILE",
                " OLDPREFIX",
                "         5 NUMVEC    NUMBER OF LOAD VECTORS TO BE ANALYZED",
                "LOAD APPLICATION SECTION",
                " kept line",
                " old row");

            SpliceInputCreator.UpdateInputFile.ReplacePrefixInSpliceInputFile(splice, "NEWPREFIX");
            SpliceInputCreator.UpdateInputFile.UpdateNumberOfLoadVectorsSpliceInp(splice, 2);

            Assert.Equal("NEWPREFIX", SpliceInputCreator.UpdateInputFile.FindPrefixFromSpliceInputFile(splice));
            Assert.Equal(2, SpliceInputCreator.UpdateInputFile.GetNumberOfLoadVectors(splice));
            Assert.Equal(new[]
            {
                "LOAD APPLICATION SECTION",
                " kept line",
                " VECTOR    NUMINC    KEEP      VECMLT    SOLMLT    FRCMLT   ",
                "         1         1         0        1.        1.        1.",
                "         2         1         0        1.        1.        1.",
                " VECTOR    INCR      MAXIT     IPRT2     IPRT3     NPTRC     QTOT      CONV      MISC     ",
                "         1         1        20        11       111         1        1.     0.001",
                " 1 0 0 8 0 0",
                "         2         1        20        11       111         1        1.     0.001",
                " 1 0 0 8 0 0",
                "",
                "END OF SPLICE INPUT FILE"
            }, File.ReadAllLines(splice).Skip(4));
        }

        // SpliceInputCreator: when the new splice.inp cannot be written, the original stays as it was.
        [Fact]
        public void SpliceInputIsKeptWhenItsUpdateCannotBeWritten()
        {
            var splice = Write("Splice.inp", "SPLICE INPUT", "         5 NUMVEC    NUMBER OF LOAD VECTORS TO BE ANALYZED");
            Directory.CreateDirectory(SpliceInputCreator.UpdateInputFile.GetIntermediateFileName(splice));

            Assert.ThrowsAny<Exception>(() => SpliceInputCreator.UpdateInputFile.UpdateNumberOfLoadVectorsSpliceInp(splice, 2));
            Assert.Equal(5, SpliceInputCreator.UpdateInputFile.GetNumberOfLoadVectors(splice));
        }

        // SuperElementFile: the T11 super-element file has the interface node at the given point and one BSELL
        // pair per load case, with IEND last.
        [Fact]
        public void SuperElementFileIsWritten()
        {
            var t11 = Path.Combine(_dir, "T11.FEM");

            Assert.True(SuperElementFile.GenerateIt.NewFile(t11, 2, 1.5, -2, 30, 0, 0));

            var lines = File.ReadAllLines(t11);
            Assert.Equal(28, lines.Length);
            Assert.StartsWith("IDENT", lines[0]);
            Assert.Equal("GCOORD    1.00000000E+00 " + F(1.5) + " " + F(-2) + " " + F(30), lines[17]);
            Assert.Equal(new[]
            {
                "BSELL    " + F(1) + "  1.00000000E+00  0.00000000E+00  0.00000000E+00",
                "         " + F(1) + "  1.00000000E+00  0.00000000E+00  0.00000000E+00",
                "BSELL    " + F(2) + "  1.00000000E+00  0.00000000E+00  0.00000000E+00",
                "         " + F(2) + "  1.00000000E+00  0.00000000E+00  0.00000000E+00",
                Iend
            }, lines.Skip(23));
        }

        // FEMFileHelper: the node nearest a point (first one on a tie), and the internal number of an
        // external node (0 when unknown).
        [Fact]
        public void NodesAreFoundByPointAndByExternalNumber()
        {
            var fem = Write("T1.FEM",
                "GNODE    " + F(101) + " " + F(1) + " " + F(6) + " " + F(123456),
                "GNODE    " + F(102) + " " + F(2) + " " + F(6) + " " + F(123456),
                "GCOORD   " + F(1) + " " + F(0) + " " + F(0) + " " + F(0),
                "GCOORD   " + F(2) + " " + F(3) + " " + F(4) + " " + F(0),
                "GCOORD   " + F(3) + " " + F(6) + " " + F(0) + " " + F(0));

            Assert.Equal(2, FEMFileHelper.Nodes.FindInternalNodeClosestToThisCoordinate(fem, 2.5, 3.5, 1));
            Assert.Equal(1, FEMFileHelper.Nodes.FindInternalNodeClosestToThisCoordinate(fem, 3, 0, 0));
            Assert.Equal(2, FEMFileHelper.Nodes.GetInternalNodeNameBasedOnExternalNodeName(fem, 102));
            Assert.Equal(0, FEMFileHelper.Nodes.GetInternalNodeNameBasedOnExternalNodeName(fem, 103));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALDALOR.Sesam.Commons.IO;
using GALDALOR.Sesam.Commons.SifTool;
using StructureWithResults;
using StructureWithResultsToSin;
using Xunit;

namespace SesamWind.Tests
{
    /// <summary>The SIFTOOL holds one state per process: its tests run one at a time.</summary>
    [CollectionDefinition("Siftool")]
    public class SiftoolCollection
    {
    }

    [Collection("Siftool")]
    public class SifToolTests
    {
        private static double[] Record(string card, params int[] keys)
        {
            var rec = new double[100];
            int nwg = 0, nref = keys.Length, istat = 0, nrec = rec.Length;
            SIFTool.GRES73(card, ref nwg, keys, ref nref, rec, ref nrec, ref istat);
            Assert.Equal(0, istat);
            return rec.Take(nwg).ToArray();
        }

        private static ResultType Forces(double f)
        {
            return new ResultType { Fx = f, Fy = f + 1, Fz = f + 2, Mx = f + 3, My = f + 4, Mz = f + 5 };
        }

        // A beam model with two time steps goes through the XML file and StructureWithResultsToSin into a SIN, and
        // GALDALOR.Sesam.Commons.SifTool reads the nodes, beams and forces back.
        [Fact]
        public void StructureWithResultsXmlBecomesASinThat001ReadsBack()
        {
            string dir = TestFolder.Create();
            var material = new StructureWithResultsBeamMaterial { Name = "S355", Young = 2.1e11, PoissonsRatio = 0.3, Density = 7850, Yield = 3.55e8 };
            var model = new StructureWithResults.StructureWithResults
            {
                Node = new[]
                {
                    new StructureWithResultsNode { NodeNumber = 1, X = 0, Y = 0, Z = -20 },
                    new StructureWithResultsNode { NodeNumber = 2, X = 0, Y = 0, Z = 0 },
                    new StructureWithResultsNode { NodeNumber = 3, X = 0.5, Y = 0, Z = 30 },
                },
                Beam = new[] { 1, 2 }.Select(b => new StructureWithResultsBeam
                {
                    BeamNumber = b, StartNode = b, EndNode = b + 1, Material = material,
                    Pipe = new StructureWithResultsBeamPipe { OuterDiameter = 6, InnerDiameter = 5.9 },
                    DirectionalCosine = new StructureWithResultsBeamDirectionalCosine { X = 1 },
                }).ToArray(),
                Results = new StructureWithResultsResults
                {
                    TimeSteps = new[] { 0, 1 }.Select(t => new StructureWithResultsResultsTimeSteps
                    {
                        TimeStepNumber = t, Time = 0.05 * t,
                        Beam = new[] { 1, 2 }.Select(b => new StructureWithResultsResultsTimeStepsBeam
                        {
                            BeamNumber = b, StartResult = Forces(1000 * t + 10 * b), EndResult = Forces(1000 * t + 10 * b + 100),
                        }).ToArray(),
                    }).ToArray(),
                },
            };
            string xml = Path.Combine(dir, "model.xml");
            string sin = Path.Combine(dir, "MODEL.SIN");
            Assert.True(Serializer.SerializeStructure(model, xml));

            Assert.True(Converter.Convert(xml, sin));

            SifToolStartUp.OpenExistingSifToolDataBase(sin);
            try
            {
                int nrec = 0, nref = 0, istat = 0;
                var max = new int[2];
                SIFTool.GNRC73("GCOORD", ref nrec, max, ref nref, ref istat);
                Assert.Equal(new[] { 3, 1, 3 }, new[] { nrec, nref, max[0] });
                Assert.Equal(new[] { 5, 3, 0.5, 0, 30 }, Record("GCOORD", 3));
                Assert.Equal(new double[] { 2, 2, 15, 0, 2, 3 }, Record("GELMNT1", 2).Skip(1).Take(6));
                Assert.Equal(new[] { 9, 2, 5.9, 6, 0.05 }, Record("GPIPE", 2).Take(5).Select(v => Math.Round(v, 6)));
                Assert.Equal(new[] { 2.1e11, 0.3, 7850 }, Record("MISOSEL", 1).Skip(2).Take(3));

                SIFTool.GNRC73("RVFORCES", ref nrec, max, ref nref, ref istat);
                Assert.Equal(new[] { 4, 2, 2, 2 }, new[] { nrec, nref, max[0], max[1] });
                // Time step 1 is result case 2; beam 2 runs from 1020 to 1120 (Fy and My negated).
                double[] forces = Record("RVFORCES", 2, 2);
                Assert.Equal(new double[] { 23, 2, 2, 1, 15, 1020, -1021, 1022, 1023, -1024, 1025 }, forces.Take(11));
                Assert.Equal(new double[] { 1070, 1120, 1125 }, new[] { forces[11], forces[17], forces[22] });
                Assert.Equal(0.05, Record("RDRESREF", 2)[12]);
            }
            finally
            {
                SifToolStartUp.CloseExistingSifToolDataBase();
            }
        }

        // A SIN the converter has closed stays closed: once its wrapper is collected, the next file's
        // database is still open (the Bladed window converts one load file after another).
        [Fact]
        public void ACollectedConverterLeavesTheNextFilesDatabaseOpen()
        {
            string dir = TestFolder.Create();
            var node = new StructureWithResultsNode { NodeNumber = 1, Z = 5 };
            var model = new StructureWithResults.StructureWithResults { Node = new[] { node }, Beam = new StructureWithResultsBeam[0] };
            Assert.True(Converter.Convert(model, Path.Combine(dir, "FIRST.SIN")));

            var next = new SifToolWrapper();
            Assert.True(next.OpenNewSifFile(Path.Combine(dir, "NEXT.SIN")));
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.True(next.AddNodeToSifFile(node));
            Assert.True(next.CloseSifFile());

            SifToolStartUp.OpenExistingSifToolDataBase(Path.Combine(dir, "NEXT.SIN"));
            try
            {
                Assert.Equal(new double[] { 5, 1, 0, 0, 5 }, Record("GCOORD", 1));
            }
            finally
            {
                SifToolStartUp.CloseExistingSifToolDataBase();
            }
        }

        // SifToolStartUp turns a FEM file into a SIN database and the SIN back into the same cards,
        // text lines included.
        [Fact]
        public void FemFileConvertsToSinAndBack()
        {
            string dir = TestFolder.Create();
            string fem = Path.Combine(dir, "TinyT1.FEM");
            File.WriteAllLines(fem, new[]
            {
                "IDENT    1.00000000E+00  1.00000000E+00  3.00000000E+00  0.00000000E+00",
                "DATE     1.00000000E+00  0.00000000E+00  2.00000000E+00  7.20000000E+01",
                "        DATE:     14-Dec-2026",
                "        PROGRAM:  test",
                "GNODE    1.00000000E+00  1.00000000E+00  6.00000000E+00  1.23456000E+05",
                "GCOORD   1.00000000E+00  1.50000000E+00 -2.00000000E+00  3.00000000E+01",
                "GELMNT1  7.00000000E+00  7.00000000E+00  1.50000000E+01  0.00000000E+00",
                "         1.00000000E+00  2.00000000E+00  0.00000000E+00  0.00000000E+00",
                "IEND     0.00000000E+00  0.00000000E+00  0.00000000E+00  0.00000000E+00",
            });

            string sin;
            SifToolStartUp.ConvertSif2Sin(fem, out sin);
            Assert.Equal(Path.Combine(dir, "TinyT1.SIN"), sin);
            SifToolStartUp.CloseExistingSifToolDataBase();

            string back = Path.Combine(dir, "Back.FEM");
            SifToolStartUp.ConvertSin2Sif(back, sin);
            Assert.Equal(new double[] { 5, 1, 1.5, -2, 30 }, Record("GCOORD", 1));
            SifToolStartUp.CloseExistingSifToolDataBase();

            Func<string, List<SifCard>> cards = file =>
            {
                var result = new List<SifCard>();
                using (var stream = File.OpenRead(file))
                {
                    var reader = new SifReader(stream);
                    for (SifCard card = reader.ReadCard(); card != null; card = reader.ReadCard())
                        result.Add(card);
                }
                return result;
            };
            List<SifCard> original = cards(fem), converted = cards(back);
            Assert.Equal(original.Select(c => c.Ident), converted.Select(c => c.Ident));
            Assert.Equal(original.SelectMany(c => c.Data), converted.SelectMany(c => c.Data));
            Assert.Contains("        PROGRAM:  test", File.ReadAllLines(back));
        }
    }
}

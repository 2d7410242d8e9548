using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALDALOR.Sesam.Commons.SifTool;
using SesamWindDamageResults;
using SesamWindModel;
using Xunit;
using DamageXml = SesamWindDamageResults.SesamWindDamageResults;

namespace SesamWind.Tests
{
    [Collection("Siftool")]
    public class DamageResultsTests
    {
        /// <summary>
        /// A Framework result SIN written through the SIFTOOL: per element an RVFATDAM record (one
        /// joint position, hotspots 1 and 2 with the given damage per second, optional parameter
        /// pairs) and a TDFATDAM record naming the element and its joint.
        /// </summary>
        private static string WriteFrameworkSin(string folder, double[] damage, params double[] parameterPairs)
        {
            Directory.CreateDirectory(folder);
            int imd = 1, istat = 0;
            string status = "NEW";
            SIFTool.OPEN73(ref imd, Path.Combine(folder, "R1"), string.Empty, ".SIN", ref status);
            Assert.Equal("EMPTY", status);
            if (damage != null)
            {
                var rec = new List<double> { 0, 1, 11, 0, 0, 0, 0, 1, parameterPairs.Length / 2 };
                rec.AddRange(parameterPairs);
                rec.AddRange(new[] { 1, 1, 0, 2, 1, damage[0], 0, 2, damage[1], 0 });
                rec[0] = rec.Count;
                int nwg = rec.Count, nrec = rec.Count;
                SIFTool.PRES73("RVFATDAM", ref nwg, rec.ToArray(), ref nrec, ref istat);
                int niref = 1;
                SIFTool.PTXT73("TDFATDAM", new[] { 11 }, ref niref, "BEAM-11", new List<string> { "JOINT-A" }, ref istat);
            }
            else
            {
                int nwg = 5, nrec = 5;
                SIFTool.PRES73("IDENT", ref nwg, new double[] { 5, 1, 1, 3, 0 }, ref nrec, ref istat);
            }
            Assert.Equal(0, istat);
            SIFTool.CLOS73(ref imd, ref istat);
            return "R1.SIN";
        }

        private static bool Read(string folder, string file, double occurrences, string loadCase, double windSpeed, ref bool safetyFactor, ref DamageXml xml)
        {
            return DamageRusultsManager.ReadResults(folder, file, occurrences, 5, 600, 20, "AbsoluteOccurrence", loadCase,
                windSpeed, 180, 0, 2.5, 6, ref safetyFactor, ref xml);
        }

        // Two combinations add their damage, weighted by occurrence, into one tree; the rows
        // name the worst state of each hotspot and the report lists them.
        [Fact]
        public void DamageOfTwoCombinationsIsWeightedSummedAndReported()
        {
            string dir = TestFolder.Create();
            string first = Path.Combine(dir, "LC1"), second = Path.Combine(dir, "LC2");
            string file = WriteFrameworkSin(first, new[] { 1e-6, 4e-6 });
            WriteFrameworkSin(second, new[] { 2e-6, 1e-6 }, 5, 1);
            DamageXml xml = new DamageXml();
            bool safetyFactor = true;

            Assert.True(Read(first, file, 2, "LC1", 8, ref safetyFactor, ref xml));
            Assert.False(safetyFactor);
            Assert.True(Read(second, file, 3, "LC2", 12, ref safetyFactor, ref xml));
            Assert.True(safetyFactor);

            var beam = Assert.Single(xml.Beam);
            var joint = Assert.Single(beam.Joint);
            var position = Assert.Single(joint.Position);
            Assert.Equal(new object[] { "BEAM-11", "JOINT-A", 1, "CHORD-SIDE" }, new object[] { beam.ElementName, joint.JointName, position.PositionNr, position.SideDescription });
            Assert.Equal(new[] { 1, 2 }, position.Hotspot.Select(h => h.HotSpot));
            // Occurrences times simulation length: 2 x 600 s and 3 x 600 s.
            Assert.Equal(1e-6 * 1200 + 2e-6 * 1800, position.Hotspot[0].DamageSum, 12);
            Assert.Equal(4e-6 * 1200 + 1e-6 * 1800, position.Hotspot[1].DamageSum, 12);
            Assert.Equal(new[] { "LC1", "LC2" }, position.Hotspot[0].DamageData.Select(d => d.LoadCaseName));
            Assert.Null(xml.Messages);

            List<DamageResultsTableRow> rows = position.Hotspot.Select(h => DamageResultsTableRow.GenerateTableRow(joint, position, h, beam)).ToList();
            Assert.Equal(new[] { "LC2", "LC1" }, rows.Select(r => r.LoadCaseName));
            Assert.Equal(new double[] { 12, 8 }, rows.Select(r => r.WindSpeedData));
            Assert.Equal(new[] { "LC1", "LC2" }, rows[0].GetListPairOfEnvironmentAndDamage().Select(p => p.First.Name));

            string report = Path.Combine(dir, "report.txt");
            WriteResults.ToFile(rows, report);
            string[] lines = File.ReadAllLines(report);
            Assert.Equal(4, lines.Length);
            Assert.StartsWith("Name", lines[1]);
            Assert.StartsWith("LC2".PadRight(20) + " 12", lines[2]);
            Assert.Contains("BEAM-11", lines[3]);
        }

        // An element without a TDFATDAM name is skipped; the elements after it are still read.
        [Fact]
        public void ElementWithoutNameIsSkippedAndTheNextOneRead()
        {
            string dir = TestFolder.Create();
            string file = WriteFrameworkSin(dir, new[] { 1e-6, 2e-6 });
            int imd = 1, istat = 0;
            string status = "OLD";
            SIFTool.OPEN73(ref imd, Path.Combine(dir, "R1"), string.Empty, ".SIN", ref status);
            var rec = new double[] { 19, 1, 10, 0, 0, 0, 0, 1, 0, 1, 1, 0, 2, 1, 1e-6, 0, 2, 2e-6, 0 };
            int nwg = rec.Length, nrec = rec.Length;
            SIFTool.PRES73("RVFATDAM", ref nwg, rec, ref nrec, ref istat);
            SIFTool.CLOS73(ref imd, ref istat);
            DamageXml xml = new DamageXml();
            bool safetyFactor = false;

            Assert.True(Read(dir, file, 1, "LC1", 8, ref safetyFactor, ref xml));
            Assert.Equal("BEAM-11", Assert.Single(xml.Beam).ElementName);
        }

        // The occurrence weight per probability mode: simulated seconds, or a share of the accumulated years.
        [Theory]
        [InlineData("AbsoluteOccurrence", 4, 0, 2400)]
        [InlineData("Probability", 0.5, 0, 0.5 * 2 * 3.1536E+07)]
        [InlineData("RelativeOccurrence", 4, 8, 0.5 * 2 * 3.1536E+07)]
        [InlineData("RelativeOccurrence", 4, 0, 0)]
        [InlineData("Unknown", 4, 8, 0)]
        public void OccurrenceFactorFollowsTheProbabilityMode(string mode, double occurrences, double sum, double expected)
        {
            double factor;
            DamageRusultsManager.CalculateOccurrenceFactor(600, occurrences, sum, mode, 2, out factor);
            Assert.Equal(expected, factor, 6);
        }

        // A result file that is not there is not read (the caller retries, then reports it); one
        // without damage records adds nothing to the damage tree.
        [Fact]
        public void MissingResultFileIsNotReadAndOneWithoutDamageAddsNothing()
        {
            string dir = TestFolder.Create();
            DamageXml xml = new DamageXml();
            bool safetyFactor = false;
            Assert.False(Read(dir, "R1.SIN", 1, "LC1", 8, ref safetyFactor, ref xml));

            string file = WriteFrameworkSin(dir, null);
            Assert.True(Read(dir, file, 1, "LC1", 8, ref safetyFactor, ref xml));
            Assert.Null(xml.Beam);
            Assert.Null(xml.Messages);
        }
    }
}

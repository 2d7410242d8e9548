using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bladed2GeniEjs;
using BladedLoadFileConverter;
using BladedReader;
using Xunit;

namespace SesamWind.Tests
{
    /// <summary>
    /// The converter jobs through the library calls the converter windows make: Bladed project and
    /// load files, Sesam FEM to Bladed, BHawC to wind.
    /// </summary>
    public class ConverterTests
    {
        // Two members up a vertical line; keywords are followed by a tab, values by single spaces.
        internal const string TwoMemberProject =
            "MSTART TGEOM\n" +
            "TCLOCAL\t0 0 -20\n0 0 0\n0 0 20\n" +
            "ELSTNS\t1 2\n2 3\n" +
            "TDIAM\t6 6\n6 6\n" +
            "WALLTHICK\t0.05 0.05\n0.05 0.05\n" +
            "TZORNT\t1 0 0\n1 0 0\n" +
            "TOWMGT\t0 0\n0 0\n" +
            "FLOODED\t0 0\n0 0\n" +
            "FOUNDS\t1\n" +
            "MATERIAL\t'Steel' 'Steel' 'Steel' 'Steel'\n" +
            "NOMATS\t1\n'Steel'\t7850\t2.1E+11\t8.0769E+10\n" +
            "MEND\n";

        // Load position p (1-based: member m end e is 2m-2+e) at step t holds, in the VARIAB order,
        // Mx My Mz Mxy Fx Fy Fz Fxy = 1000t+100p + 1..8.
        private const string Header =
            "FILE run1.$25\nRECL 4\nDIMENS 8 4 3\nSTEP 0.05\n" +
            "VARIAB 'Mx' 'My' 'Mz' 'Mxy' 'Fx' 'Fy' 'Fz' 'Fxy'\nVARUNIT FL FL FL FL F F F F\nULOADS\n";

        internal static float LoadValue(int step, int position, int variable)
        {
            return 1000 * step + 100 * position + variable;
        }

        internal static string WriteBladedRun(string dir, int steps)
        {
            var loadFile = Path.Combine(dir, "run1.$25");
            File.WriteAllText(Path.Combine(dir, "run1.%25"), Header);
            using (var writer = new BinaryWriter(File.Create(loadFile)))
            {
                for (var t = 0; t < steps; t++)
                    for (var p = 1; p <= 4; p++)
                        for (var v = 1; v <= 8; v++)
                            writer.Write(LoadValue(t, p, v));
            }
            return loadFile;
        }

        private static string E(double value)
        {
            return value.ToString("0.00000E+00", CultureInfo.InvariantCulture);
        }

        // The project gives two beams, its nodes and support points; the GeniE script holds
        // the material, both beams and their local z; one member end becomes a .wind, turned into
        // global axes, its columns time Fx Fy Fz Mx My Mz.
        [Fact]
        public void BladedProjectToGenieScriptAndOneMemberEndToWind()
        {
            var dir = TestFolder.Create();
            var project = Path.Combine(dir, "test.prj");
            File.WriteAllText(project, TwoMemberProject);
            var loadFile = WriteBladedRun(dir, 3);

            var beams = new List<Beam>();
            Assert.True(ConvertToGeniEjs.GetListOfBeams(project, new List<string>(), beams, out var materials, out var nodes, out var supportPoints));
            Assert.Equal(2, beams.Count);
            Assert.Equal(3, nodes.Count);
            Assert.Equal(new double[] { 1 }, supportPoints);

            var script = Path.Combine(dir, "BladedToGenie.js");
            var beamMaterials = materials.Select(BladedProjectFileToStructureWithResults.GetMaterialIntoStructureWithResultsBeamMaterial).ToList();
            Assert.True(ConvertToGeniEjs.ConvertFile(project, beamMaterials, script));
            var js = File.ReadAllLines(script);
            Assert.Contains(js, l => l.StartsWith("Steel = MaterialLinear(0, 7850, 210000000000, 0.3"));
            Assert.Contains("bladed1 = Beam(bladedPoint1, bladedPoint2);", js);
            Assert.Contains("bladed2 = Beam(bladedPoint2, bladedPoint3);", js);
            Assert.Contains("bladed2.setLocalZ(Vector3d(1 m, 0 m, 0 m));", js);
            Assert.Contains("bladedPipe1 = PipeSection(6m, 0.05m);", js);

            var bladedFile = new BladedFile(loadFile);
            Assert.True(bladedFile.CheckIfResultFileHasCorrectLength(bladedFile.HeaderFile, loadFile));
            Assert.True(bladedFile.CheckIfProjectFileContainsCorrectAmountOfBeams(project, bladedFile.HeaderFile));
            var wind = Path.Combine(dir, "Member2End1-run1.wind");
            Assert.True(bladedFile.ConvertLoads(new Tuple<int, int>(2, 1), wind, project, true));

            // Member 2 runs along global z with local z along global x: local (a, b, c) is global
            // (c, -b, a). Member 2 end 1 is load position 3.
            var lines = File.ReadAllLines(wind);
            Assert.Equal(3, lines.Length);
            Func<int, int, float> v = (t, variable) => LoadValue(t, 3, variable);
            Assert.Equal(string.Join(" ", E(0.05), E(v(1, 7)), E(-v(1, 6)), E(v(1, 5)), E(v(1, 3)), E(-v(1, 2)), E(v(1, 1))), lines[1]);
        }

        // The window refuses a project with fewer than two members and a load file whose
        // length does not match its header.
        [Fact]
        public void OneMemberProjectAndShortLoadFileAreRefused()
        {
            var dir = TestFolder.Create();
            var project = Path.Combine(dir, "one.prj");
            File.WriteAllText(project, TwoMemberProject.Replace("ELSTNS\t1 2\n2 3\n", "ELSTNS\t1 2\n"));
            var loadFile = WriteBladedRun(dir, 2);

            var beams = new List<Beam>();
            Assert.True(ConvertToGeniEjs.GetListOfBeams(project, new List<string>(), beams, out _, out _, out _));
            Assert.Single(beams);

            var bladedFile = new BladedFile(loadFile);
            Assert.False(bladedFile.CheckIfResultFileHasCorrectLength(bladedFile.HeaderFile, loadFile));
            Assert.False(bladedFile.CheckIfProjectFileContainsCorrectAmountOfBeams(project, bladedFile.HeaderFile));
        }

        // A load file whose header cannot be read fails the checks and is not converted.
        [Fact]
        public void LoadFileWithUnreadableHeaderIsNotConverted()
        {
            var dir = TestFolder.Create();
            var project = Path.Combine(dir, "test.prj");
            File.WriteAllText(project, TwoMemberProject);
            var loadFile = WriteBladedRun(dir, 3);
            File.WriteAllText(Path.Combine(dir, "run1.%25"), Header.Replace("RECL 4", "RECL x"));

            var bladedFile = new BladedFile(loadFile);
            Assert.False(bladedFile.CheckIfResultFileHasCorrectLength(bladedFile.HeaderFile, loadFile));
            var converting = Task.Run(() => bladedFile.ConvertLoads(new Tuple<int, int>(2, 1), Path.Combine(dir, "x.wind"), project, true));
            Assert.True(converting.Wait(10000));
            Assert.False(converting.Result);
        }

        private static string Card(string name, params double[] values)
        {
            var lines = new List<string>();
            for (var i = 0; i < values.Length; i += 4)
                lines.Add((i == 0 ? name : "").PadRight(8) + string.Concat(values.Skip(i).Take(4).Select(v => v.ToString("0.00000000E+00", CultureInfo.InvariantCulture).PadLeft(16))));
            return string.Join("\n", lines) + "\n";
        }

        // A 40 m tube tower in two elements from z = -20 (node 1, fixed) to z = 20, outer diameter
        // 6 m, wall 0.05 m, local z along x; element 2 is flooded with Cd 0.7 and Cm 2; node 3
        // carries 300 t.
        private static readonly string TowerFem =
            Card("GCOORD", 1, 0, 0, -20) + Card("GCOORD", 2, 0, 0, 0) + Card("GCOORD", 3, 0, 0, 20) +
            Card("GELMNT1", 1, 1, 15, 0, 1, 2) + Card("GELMNT1", 2, 2, 15, 0, 2, 3) +
            Card("GELREF1", 1, 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 1) + Card("GELREF1", 2, 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 1) +
            Card("GPIPE", 1, 5.9, 6, 0.05) + Card("GUNIVEC", 1, 1, 0, 0) +
            Card("MISOSEL", 1, 2.1E11, 0.3, 7850, 0, 0, 0, 3.55E8) + Card("TDMATER", 4, 1, 104, 0) + "        S355\n" +
            Card("BNBCD", 1, 6, 1, 1, 1, 1, 1, 1) + Card("BNMASS", 3, 6, 3E5, 3E5, 3E5, 0, 0, 0) +
            Card("HYDCONC", 2, 1, 0.7, 0.7, 2, 2) + Card("IEND", 0, 0, 0, 0);

        private static List<string> Block(string[] lines, string keyword, int rows)
        {
            var start = Array.FindIndex(lines, l => l.StartsWith(keyword + "\t"));
            Assert.True(start >= 0, keyword);
            return new[] { lines[start].Substring(keyword.Length + 1) }.Concat(lines.Skip(start + 1).Take(rows - 1)).ToList();
        }

        // The tower's FEM file becomes a Bladed project that holds its geometry and that the
        // Bladed reader (Bladed2GeniEjs) reads back; without a WAJAC.INP beside it there is no sea.
        [Fact]
        public void FemTowerBecomesBladedProject()
        {
            var dir = TestFolder.Create();
            var fem = Path.Combine(dir, "TowerT1.FEM");
            File.WriteAllText(fem, TowerFem);
            var prj = Path.Combine(dir, "TowerT1.prj");

            FEMToBladed.ConvertAll.ConvertFromFemToBladed(fem, prj);

            var lines = File.ReadAllLines(prj);
            Assert.Contains("NTE\t2", lines);
            Assert.Equal(new[] { "0 0 -20", "0 0 0", "0 0 20" }, Block(lines, "TCLOCAL", 3));
            Assert.Equal(new[] { "1 2", "2 3" }, Block(lines, "ELSTNS", 2));
            Assert.Equal(new[] { "6.00000 6.00000", "6.00000 6.00000" }, Block(lines, "TDIAM", 2));
            Assert.Equal(new[] { "0.05000 0.05000", "0.05000 0.05000" }, Block(lines, "WALLTHICK", 2));
            Assert.Equal(new[] { "1 0 0", "1 0 0" }, Block(lines, "TZORNT", 2));
            Assert.Equal(new[] { "0 0", "-1 -1" }, Block(lines, "FLOODED", 2));
            Assert.Equal(new[] { "0 0", "0.7 0.7" }, Block(lines, "CDTOWST", 2));
            Assert.Contains("MATERIAL\t'S355' 'S355' 'S355' 'S355' ", lines);
            Assert.Equal(new[] { "'S355'\t7.85000E+03\t2.10000E+11\t8.07692E+10" }, Block(lines, "NOMATS", 2).Skip(1));
            Assert.Contains("STPM\t 3", lines);
            Assert.Contains("SEADEPTH\t0", lines);
            Assert.Equal(new[] { "0 0", "0 0" }, Block(lines, "TOWMGT", 2));

            var beams = new List<Beam>();
            Assert.True(ConvertToGeniEjs.GetListOfBeams(prj, new List<string>(), beams, out var materials, out var nodes, out var supportPoints));
            Assert.Equal(2, beams.Count);
            Assert.Equal(new double[] { 1 }, supportPoints);
            Assert.Equal("S355", materials.Single()[0]);
        }

        // A WAJAC.INP beside the FEM file gives the sea depth, the density and the marine
        // growth (set 1 on both elements: 0.1 m at the mudline thinning to none 40 m above it).
        [Fact]
        public void FemTowerWithWajacInpGetsSeaAndMarineGrowth()
        {
            var dir = TestFolder.Create();
            var fem = Path.Combine(dir, "TowerT1.FEM");
            File.WriteAllText(fem, TowerFem);
            File.WriteAllText(Path.Combine(dir, "WAJAC.INP"),
                "C         WATERDEPTH  BELOWMUD\n" +
                "DEPTH        20.00       5.00\n" +
                "RHO        1025.00\n" +
                "MGRW          0.00      40.00       0.10       0.00       0.00          1       0.30\n" +
                "MEMGRW           1          1          2\n");
            var prj = Path.Combine(dir, "TowerT1.prj");

            FEMToBladed.ConvertAll.ConvertFromFemToBladed(fem, prj);

            var lines = File.ReadAllLines(prj);
            Assert.Contains("SEADEPTH\t20", lines);
            Assert.Contains("SEABEDHEIGHT\t0", lines);
            Assert.Contains("TOWMGD\t1332.5", lines);
            Assert.Equal(new[] { "0.10000 0.05000", "0.05000 0.00000" }, Block(lines, "TOWMGT", 2));

            // Without MGRW rows, as in the program's Wajac template, the density is RHO.
            File.WriteAllText(Path.Combine(dir, "WAJAC.INP"), "DEPTH        20.00       5.00\nRHO        1030.00\n");
            FEMToBladed.ConvertAll.ConvertFromFemToBladed(fem, prj);
            Assert.Contains("TOWMGD\t1030", File.ReadAllLines(prj));
        }

        private const string Sel =
            "  Scans    Channels    Time [sec]      Format\n" +
            "      3        8          0.2          ASCII\n\n" +
            "  Channel   Variable   Unit   Description\n" +
            "     1      Time       s      time\n" +
            "     2      Mz         kNm    tower top\n" +
            "     3      Fx         kN     tower top\n" +
            "     4      Fy         kN     tower top\n" +
            "     5      Fz         kN     tower top\n" +
            "     6      Mx         kNm    tower top\n" +
            "     7      My         kNm    tower top\n" +
            "     8      Wsp        m/s    hub wind\n";

        private const string Dat =
            "0.0  6 1 2 3 4 5 11\n" +
            "0.1  16 11 12 13 14 15 12\n" +
            "0.2\t26\t21\t22\t23\t24\t25\t13\n";

        // The .sel names the load channels; each .dat row becomes time Fx Fy Fz Mx My Mz.
        [Fact]
        public void BHawCDatWithSelBecomesWind()
        {
            var dir = TestFolder.Create();
            var dat = Path.Combine(dir, "bhr_case.dat");
            File.WriteAllText(dat, Dat);
            File.WriteAllText(Path.Combine(dir, "bhr_case.sel"), Sel);

            Assert.Equal(Tuple.Create(3, 4, 5, 6, 7, 2), BHawCToWind.Converter.GetChannels(Path.Combine(dir, "bhr_case.sel")));
            var wind = Path.Combine(dir, BHawCToWind.Converter.GenerateWindFileName(dat));
            Assert.Equal("bhr_case.wind", Path.GetFileName(wind));
            Assert.StartsWith("Converted", BHawCToWind.Converter.Convert(dat, wind));

            var lines = File.ReadAllLines(wind);
            Assert.Equal(3, lines.Length);
            Assert.Equal(string.Join(" ", new double[] { 0.1, 11, 12, 13, 14, 15, 16 }.Select(E)), lines[1]);
        }

        // With channel numbers given by hand no .sel is needed; without them a .dat that has
        // no .sel (or a .sel without the load channels) is reported, and no .wind is written.
        [Fact]
        public void BHawCManualChannelsAndMissingSel()
        {
            var dir = TestFolder.Create();
            var dat = Path.Combine(dir, "case.dat");
            File.WriteAllText(dat, Dat);
            var wind = Path.Combine(dir, "case.wind");

            Assert.StartsWith("Could not convert", BHawCToWind.Converter.Convert(dat, wind));
            Assert.False(File.Exists(wind));
            Assert.Null(BHawCToWind.Converter.GetChannels(Path.Combine(dir, "case.sel")));
            File.WriteAllText(Path.Combine(dir, "case.sel"), Sel.Replace(" My ", " Xy "));
            Assert.Null(BHawCToWind.Converter.GetChannels(Path.Combine(dir, "case.sel")));
            Assert.StartsWith("Could not convert", BHawCToWind.Converter.Convert(dat, wind));

            Assert.StartsWith("Converted", BHawCToWind.Converter.Convert(dat, wind, Tuple.Create(8, 7, 6, 5, 4, 3)));
            Assert.Equal(string.Join(" ", new double[] { 0.2, 13, 25, 24, 23, 22, 21 }.Select(E)), File.ReadAllLines(wind)[2]);
        }

        // The wind files of BHawC runs are matched to load cases by the values at the end of their
        // names: ..._windspeed_seed_winddir_wavedir_yaw.
        [Fact]
        public void BHawCFileNameGivesLoadCaseValues()
        {
            const string name = "bhr_Alpha___xxxx_xxx_0012_xxx_DLC1__30_11_03_090_000_-005.wind";
            Assert.Equal(11, BHawCToWind.FileNameHelpers.GetMeanWindSpeedFromBHawCFileName(name));
            Assert.Equal(3, BHawCToWind.FileNameHelpers.GetWaveSeedFromBHawCFileName(name));
            Assert.Equal(90, BHawCToWind.FileNameHelpers.GetWindDirectionFromBHawCFileName(name));
            Assert.Equal(0, BHawCToWind.FileNameHelpers.GetWaveDirectionFromBHawCFileName(name));
            Assert.Equal(-5, BHawCToWind.FileNameHelpers.GetYawErrorFromBHawCFileName(name));
            Assert.Null(BHawCToWind.FileNameHelpers.GetYawErrorFromBHawCFileName("HT__brh_case_a.wind"));
        }
    }

    /// <summary>The SIN conversion goes through the SIFTOOL, which holds one state per process.</summary>
    [Collection("Siftool")]
    public class BladedToSinTests
    {
        private static double[] Record(string card, params int[] keys)
        {
            var rec = new double[100];
            int nwg = 0, nref = keys.Length, istat = 0, nrec = rec.Length;
            GALDALOR.Sesam.Commons.SifTool.SIFTool.GRES73(card, ref nwg, keys, ref nref, rec, ref nrec, ref istat);
            Assert.Equal(0, istat);
            return rec.Take(nwg).ToArray();
        }

        // All members of a Bladed run go through BladedReader and StructureWithResultsToSin into a SIN; GALDALOR.Sesam.Commons.SifTool reads back the
        // geometry and the member forces of each time step (Fy and My negated, as StructureWithResultsToSin writes them).
        [Fact]
        public void BladedRunBecomesASinWithTheMemberForces()
        {
            var dir = TestFolder.Create();
            var project = Path.Combine(dir, "test.prj");
            File.WriteAllText(project, ConverterTests.TwoMemberProject);
            var loadFile = ConverterTests.WriteBladedRun(dir, 3);
            var sin = Path.Combine(dir, "run1_R1.SIN");

            var materials = ReadInputFile.GetMaterials(project).Select(BladedProjectFileToStructureWithResults.GetMaterialIntoStructureWithResultsBeamMaterial).ToList();
            var model = BladedProjectFileToStructureWithResults.ConvertToXml(project, materials, loadFile);
            Assert.True(StructureWithResultsToSin.Converter.Convert(model, sin));
            GC.Collect();
            GC.WaitForPendingFinalizers();

            GALDALOR.Sesam.Commons.SifTool.SifToolStartUp.OpenExistingSifToolDataBase(sin);
            try
            {
                Assert.Equal(new double[] { 0, 0, 20 }, Record("GCOORD", 3).Skip(2));
                Assert.Equal(new double[] { 2, 15, 0, 2, 3 }, Record("GELMNT1", 2).Skip(2).Take(5));
                Assert.Equal(new[] { 6, 0.05 }, Record("GPIPE", 1).Skip(3).Take(2).Select(x => Math.Round(x, 6)));

                // Time step 2 (result case 3), member 2 end 1 is load position 3.
                Func<int, float> v = variable => ConverterTests.LoadValue(2, 3, variable);
                Assert.Equal(new double[] { v(5), -v(6), v(7), v(1), -v(2), v(3) }, Record("RVFORCES", 3, 2).Skip(5).Take(6));
                Assert.Equal(0.1, Record("RDRESREF", 3)[12], 6);
            }
            finally
            {
                GALDALOR.Sesam.Commons.SifTool.SifToolStartUp.CloseExistingSifToolDataBase();
            }
        }
    }
}

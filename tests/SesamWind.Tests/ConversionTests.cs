using System.Collections.Generic;
using System.IO;
using System.Linq;
using SesamToBHawCConverter;
using Xunit;

namespace SesamWind.Tests
{
    public class ConversionTests
    {
        // A folder of wind data files becomes .wind files with the chosen columns and factors;
        // a value of 1e8 or more keeps its size.
        [Fact]
        public void WindDataFilesBecomeWindFilesAndShortLinesAreSkipped()
        {
            var source = TestFolder.Create();
            var target = TestFolder.Create();
            File.WriteAllLines(Path.Combine(source, "a.dat"), new[]
            {
                "time fx fy",
                "0.0 1 2 3 4 5 6 270 10",
                "0.1 1.5 2 3 4 5 6 270 10",
                "0.2 200000 2 3 4 5 6 270 10"
            });

            Assert.True(WindDataFile.WindDataFile.ConvertToWindDataFile(source, target, "*.dat", 1, 1, 8, 9,
                false, 1000, 2, false, 1, 3, true, 0, 0, false, 1, 5, false, 1, 6, false, 1, 7, new[] { ' ', ',' }));

            var lines = File.ReadAllLines(Path.Combine(target, "a.wind"));
            Assert.Equal(3, lines.Length);
            Assert.Equal("0.0 1.00000E+03 2.00000E+00 0.00000E+00 4.00000E+00 5.00000E+00 6.00000E+00", lines[0]);
            Assert.StartsWith("0.1 1.50000E+03", lines[1]);
            Assert.StartsWith("0.2 2.00000E+08", lines[2]);
        }

        // An M-file of a super-element becomes the BHawC super-element and wave-load files; the
        // zeros that pad a record's last line are no values.
        [Fact]
        public void MFileBecomesSuperElementAndWaveLoadFiles()
        {
            var folder = TestFolder.Create();
            var mfile = Path.Combine(folder, "JacketM1.SIF");
            File.WriteAllLines(mfile, new[]
            {
                "GNODE    1 1 2 0",
                "AMDMASS  1 1 1 1",
                "         2002 10 0 0",
                "    20 0 0 0",
                "AMDSTIFF 1 1 1 1",
                "         2002 300 -100 -100",
                "    400",
                "AMDLOAD  1 1 1 1",
                "         0 2 5000 6000",
                "AMDLOAD  1 1 1 2",
                "         0 2 7000 8000"
            });

            var superElementFile = Path.Combine(folder, "SuperElementData.dat");
            SuperElementDataFile.ConvertToSiemensFormat(mfile, superElementFile, "Jacket");
            var data = File.ReadAllLines(superElementFile);
            Assert.Contains("Jacket", data[1]);
            Assert.Equal(new[] { 10.0, 0.0 }, Numbers(data[3]));
            Assert.Equal(new[] { 0.0, 20.0 }, Numbers(data[4]));
            Assert.Equal(new[] { 0.0, 0.0 }, Numbers(data[6]));
            Assert.Equal(new[] { 300.0, -100.0 }, Numbers(data[9]));
            Assert.Equal(new[] { -100.0, 400.0 }, Numbers(data[10]));
            Assert.Equal(new[] { 5000.0 }, Numbers(data[12]));
            Assert.Equal(new[] { 6000.0 }, Numbers(data[13]));
            Assert.Equal(2, MfileHelper.GetSuperElementSize(mfile, 1));

            var waveLoadFile = Path.Combine(folder, "WaveLoad.dat");
            BHawCWaveLoadDataFile.ConvertToSiemensFormat(mfile, new List<double> { 0.5 }, waveLoadFile, 0.5, "Jacket");
            var wave = File.ReadAllLines(waveLoadFile);
            Assert.Equal("2", wave[3]);
            Assert.Equal(new[] { 0.0, 5.0, 6.0, 0.5 }, Numbers(wave[4]));
            Assert.Equal(new[] { 0.5, 7.0, 8.0, 0.0 }, Numbers(wave[5]));
        }

        private static double[] Numbers(string line)
        {
            return line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }
    }
}

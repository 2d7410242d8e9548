using System.Diagnostics;
using System.IO;
using SesamWindModel;
using Xunit;
using Files = FileHelper.FileHelper;

namespace SesamWind.Tests
{
    public class FileHelperTests
    {
        // Every file of a combination is named from the prefix before the last "_T" / "_L"
        // followed by digits and ".FEM"; anything else gives "".
        [Theory]
        [InlineData("Jacket_T1.FEM", "Jacket_", "")]
        [InlineData("My_Tower_T12.FEM", "My_Tower_", "")]
        [InlineData("My_Tower_L3.FEM", "", "My_Tower_")]
        [InlineData("Jacket_T.FEM", "", "")]
        [InlineData("Jacket_T1.fem", "", "")]
        public void StructureAndSestraFilePrefixes(string fileName, string structurePrefix, string sestraPrefix)
        {
            Assert.Equal(structurePrefix, Files.GetStructureFilePrefix(fileName));
            Assert.Equal(sestraPrefix, Files.GetSestraFilePrefix(fileName));
        }

        [Fact]
        public void WaveAndCombinationFileNamesKeepTheStructureNumber()
        {
            Assert.Equal("My_Tower_withWave_L2.FEM", Files.GetWaveFileName(Path.Combine("ws", "My_Tower_T2.FEM")));
            Assert.Equal("My_Tower_withWave_new_L2.FEM", Files.GetCombinationFileName("My_Tower_T2.FEM"));
        }

        // A combination's folder is "<Name>-<UniqueId>" (the id alone without a name), and a
        // folder that already holds the id is reused after the load case is renamed.
        [Fact]
        public void CombinationFolderNameAndReuseAfterRename()
        {
            string ws = TestFolder.Create();
            var combination = new SesamWindExtensionSetUpWaveWindCombination { Name = "DLC1", UniqueId = "0a1b" };
            Assert.Equal(Path.Combine(ws, "DLC1-0a1b"), Files.GenerateFolderNameForLoadcaseOrTakeExistingIfExists(ws, combination));
            combination.Name = "";
            Assert.Equal(Path.Combine(ws, "0a1b"), Files.GenerateFolderNameFromLoadcaseNameAndGuid(ws, combination));

            Directory.CreateDirectory(Path.Combine(ws, "DLC1-0a1b"));
            combination.Name = "DLC1 renamed";
            Assert.Equal(Path.Combine(ws, "DLC1-0a1b"), Files.GenerateFolderNameForLoadcaseOrTakeExistingIfExists(ws, combination));
        }

        // A workspace is claimed through its lock file; a lock held by another instance refuses
        // the claim and the release, until it is taken over (as the batch mode does).
        [Fact]
        public void ClaimAndReleaseProject()
        {
            string ws = TestFolder.Create();
            string lockFile = Path.Combine(ws, "lockfile.lock");
            Assert.True(Files.ClaimProject(ws, false));
            Assert.Equal(Process.GetCurrentProcess().Id.ToString(), File.ReadAllLines(lockFile)[0]);
            Assert.True(Files.ReleaseProject(ws));
            Assert.False(File.Exists(lockFile));
            Assert.False(Files.ReleaseProject(ws));

            File.WriteAllText(lockFile, "-1\n");
            Assert.False(Files.TakeAccessControlOfCurrentProjectFolder(ws));
            Assert.False(Files.ReleaseProject(ws));
            Assert.True(File.Exists(lockFile));
            // In batch mode ClaimProject forces it (its question to the user needs WPF, not here).
            Assert.True(Files.ForceTakeAccessControlOfCurrentProjectFolder(ws));
            Assert.True(Files.ReleaseProject(ws));
            Assert.False(Files.ClaimProject(Path.Combine(ws, "missing"), true));
        }
    }
}

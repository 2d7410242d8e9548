using System;
using System.IO;
using SesamWindModel;
using Xunit;

namespace SesamWind.Tests
{
    public class WorkspaceTests
    {
        // A workspace saved by the model file access reads back as it was.
        [Fact]
        public void SetupFileWithTwoCombinationsReadsBack()
        {
            var folder = TestFolder.Create();
            var file = Path.Combine(folder, "ws.xml");
            var model = new SesamWindExtensionSetUp
            {
                ProjectSettings = new SesamWindExtensionSetUpProjectSettings { StructureFile = "Jacket_T1.FEM", Depth = 30.5, TimeStep = 0.1, EMailNotification = true, EMailAddress = "a@b.c" },
                WaveWindCombination = new[]
                {
                    new SesamWindExtensionSetUpWaveWindCombination { UniqueId = Guid.NewGuid().ToString(), Name = "LC1", Selected = true, WaveHeight = 2.5, WindInputFile = "w1.wind" },
                    new SesamWindExtensionSetUpWaveWindCombination { UniqueId = Guid.NewGuid().ToString(), Name = "LC2", YawError = 8, NumberofOccurrences = 12 }
                }
            };
            string status = null;
            Assert.True(ModelFileAccess.SerializeSetupFile(file, model, ref status));

            SesamWindExtensionSetUp read = null;
            Assert.True(ModelFileAccess.DeserializeSetupFile(file, ref read, ref status));
            Assert.Equal("Jacket_T1.FEM", read.ProjectSettings.StructureFile);
            Assert.Equal(30.5, read.ProjectSettings.Depth);
            Assert.True(read.ProjectSettings.EMailNotification);
            Assert.Equal(2, read.WaveWindCombination.Length);
            Assert.Equal(model.WaveWindCombination[0].UniqueId, read.WaveWindCombination[0].UniqueId);
            Assert.Equal("LC1", read.WaveWindCombination[0].Name);
            Assert.Equal(2.5, read.WaveWindCombination[0].WaveHeight);
            Assert.Equal(8, read.WaveWindCombination[1].YawError);
            Assert.Equal(12, read.WaveWindCombination[1].NumberofOccurrences);
        }

        [Fact]
        public void MissingOrCorruptSetupFileGivesItsMessageAndFalse()
        {
            var folder = TestFolder.Create();
            SesamWindExtensionSetUp read = null;
            string status = null;
            var missing = Path.Combine(folder, "missing.xml");
            Assert.False(ModelFileAccess.DeserializeSetupFile(missing, ref read, ref status));
            Assert.Equal($"File: {missing} not found.", status);

            var corrupt = Path.Combine(folder, "corrupt.xml");
            File.WriteAllText(corrupt, "<SesamWindExtensionSetUp><ProjectSettings>");
            Assert.False(ModelFileAccess.DeserializeSetupFile(corrupt, ref read, ref status));
            Assert.Equal($"Invalid or corrupt file: {corrupt}.", status);
        }
    }
}

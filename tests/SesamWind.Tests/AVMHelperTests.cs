using System;
using System.IO;
using System.Xml.Linq;
using AVMHelper;
using Xunit;

namespace SesamWind.Tests
{
    public class AVMHelperTests
    {
        // The exe and version of an installed Sesam program come from the registry of
        // installed programs beside the assembly; a program that isn't listed gives "", "0.0.0"
        // and false. The test adds its own program to the registry and puts the file back after.
        [Fact]
        public void ListedProgramGivesItsExeAndVersionUnlistedGivesFallbacks()
        {
            string registry = Path.Combine(Path.GetDirectoryName(new Uri(typeof(GetInstalledVersions).Assembly.CodeBase).LocalPath), "ApplicationVersions.xml");
            string original = File.Exists(registry) ? File.ReadAllText(registry) : null;
            string exe = Path.Combine(TestFolder.Create(), "TestSestra.exe");
            var document = original != null ? XDocument.Parse(original) : new XDocument(new XElement("Applications"));
            document.Root.Add(new XElement("Application", new XAttribute("Name", "TestSestra"),
                new XAttribute("Version", "10.16.0"), new XAttribute("ExeFilePath", exe)));
            ReplaceAtomically(registry, document.ToString());
            try
            {
                Assert.Equal(exe, GetInstalledVersions.GetExe("TestSestra"));
                Assert.Equal("10.16.0", GetInstalledVersions.GetVersionNumber("TestSestra"));
                Assert.True(GetInstalledVersions.ApplicationIsListedInAvm("TestSestra"));

                Assert.Equal("", GetInstalledVersions.GetExe("NotInstalled"));
                Assert.Equal("0.0.0", GetInstalledVersions.GetVersionNumber("NotInstalled"));
                Assert.False(GetInstalledVersions.ApplicationIsListedInAvm("NotInstalled"));
            }
            finally
            {
                if (original != null)
                    ReplaceAtomically(registry, original);
                else
                    File.Delete(registry);
            }
        }

        // Other tests may read the registry meanwhile: they see the old or the new file, never half.
        private static void ReplaceAtomically(string file, string text)
        {
            string temporary = file + ".tmp";
            File.WriteAllText(temporary, text);
            if (File.Exists(file))
                File.Replace(temporary, file, null);
            else
                File.Move(temporary, file);
        }
    }
}

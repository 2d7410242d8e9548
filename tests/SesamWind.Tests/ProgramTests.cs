using System;
using System.IO;
using System.Linq;
using SesamWindGUI;
using SesamWindModel;
using Xunit;

namespace SesamWind.Tests
{
    // The program's own code (SesamWindGUI) that touches no WPF type; its windows and view models can't load under Mono.
    public class ProgramTests
    {
        // A grid edit is written back to the model with the wave direction clamped to 0..360 and the wind
        // direction to -360..360 (UpdateModelWithWaveWindCombinationPartFromGrid).
        [Fact]
        public void GridDirectionsAreClampedToTheirRanges()
        {
            InOwnDomain(() =>
            {
                Assert.Equal(0, InputCheck.GetMainWaveDirectionBetween0and360(-10));
                Assert.Equal(360, InputCheck.GetMainWaveDirectionBetween0and360(370));
                Assert.Equal(45.5, InputCheck.GetMainWaveDirectionBetween0and360(45.5));
                Assert.Equal(-360, InputCheck.GetWindDirectionBetweenMinus360and360(-400));
                Assert.Equal(360, InputCheck.GetWindDirectionBetweenMinus360and360(400));
                Assert.Equal(-90, InputCheck.GetWindDirectionBetweenMinus360and360(-90));
            });
        }

        // The files copied to the clipboard are the setup, the structure, the input templates present and the
        // wind files of the selected combinations (each once, existing ones only); the soil files only with splice.
        [Fact]
        public void WorkspaceFilesToClipboard()
        {
            InOwnDomain(() =>
            {
                string ws = TestFolder.Create();
                foreach (var file in new[] { "Setup.xml", "Jacket_T1.FEM", "Jacket_T21.FEM", "WAJAC.INP", "gensod.inp", "a.wnd", "b.wnd" })
                {
                    File.WriteAllText(Path.Combine(ws, file), "");
                }
                var model = new SesamWindExtensionSetUp
                {
                    ProjectSettings = new SesamWindExtensionSetUpProjectSettings { StructureFile = "Jacket_T1.FEM" },
                    WaveWindCombination = new[]
                    {
                        new SesamWindExtensionSetUpWaveWindCombination { Selected = true, WindInputFile = "a.wnd" },
                        new SesamWindExtensionSetUpWaveWindCombination { Selected = true, WindInputFile = "A.WND" },
                        new SesamWindExtensionSetUpWaveWindCombination { Selected = true, WindInputFile = "missing.wnd" },
                        new SesamWindExtensionSetUpWaveWindCombination { Selected = false, WindInputFile = "b.wnd" }
                    }
                };

                var selected = CopyWorkspaceFilesToClipboard.ListOfNecessaryFiles(ws, "Setup.xml", model).Cast<string>();
                Assert.Equal(new[] { "Setup.xml", "Jacket_T1.FEM", "WAJAC.INP", "a.wnd" }, selected.Select(Path.GetFileName));

                model.ProjectSettings.RunSplice = true;
                var all = CopyWorkspaceFilesToClipboard.ListOfNecessaryFiles(ws, "Setup.xml", model, true).Cast<string>();
                Assert.Equal(new[] { "Setup.xml", "Jacket_T1.FEM", "WAJAC.INP", "gensod.inp", "Jacket_T21.FEM", "a.wnd", "b.wnd" },
                    all.Select(Path.GetFileName));
            });
        }

        // FatigueManager.exe is a WPF program: once loaded, Mono can't list its types (PresentationFramework is
        // missing), which breaks Mono's WCF endpoint lookup for the cloud tests; so its code runs in a domain of its own.
        private static void InOwnDomain(CrossAppDomainDelegate check)
        {
            var domain = AppDomain.CreateDomain("FatigueManager", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(check);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}

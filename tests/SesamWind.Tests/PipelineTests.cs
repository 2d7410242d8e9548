using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GALDALOR.BRIX.TaskExecution;
using GALDALOR.Sesam.ExecutionModel;
using GALDALOR.Sesam.Wind.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using SesamWindDamageResults;
using SesamWindModel;
using Xunit;

namespace SesamWind.Tests
{
    // The analysis run as the program queues it: WindAnalysisJob / BHawCJob on the task execution stand-in,
    // the Sesam program stand-ins found through the registry of installed programs. Each test makes a tiny workspace:
    // a monopile of five nodes (z = -20..20 m, 1 t each), a wind file, 2 s of sea at 0.5 s steps.
    [Collection("Siftool")]
    public class PipelineTests
    {
        private const string Iend = "IEND";

        private static string Card(string name, params double[] fields)
        {
            var lines = new List<string>();
            for (int i = 0; i < Math.Max(1, fields.Length); i += 4)
                lines.Add((i == 0 ? name : "").PadRight(8) + string.Concat(fields.Skip(i).Take(4).Select(f => f.ToString("0.00000000E+00", CultureInfo.InvariantCulture).PadLeft(16))));
            return string.Join(Environment.NewLine, lines);
        }

        private static string Workspace()
        {
            string dir = TestFolder.Create();
            var model = new List<string>();
            for (int node = 1; node <= 5; node++)
            {
                model.Add(Card("GCOORD", node, 0, 0, -30 + 10 * node));
                model.Add(Card("BNMASS", node, 6, 1000, 1000, 1000, 0, 0, 0));
            }
            model.Add(Card(Iend, 0, 0, 0, 0));
            File.WriteAllLines(Path.Combine(dir, "Jacket_T1.FEM"), model);
            // Wind on the top node: time and six force components, one row a second.
            File.WriteAllLines(Path.Combine(dir, "wind.txt"), new[] { "# time fx fy fz mx my mz" }
                .Concat(Enumerable.Range(0, 4).Select(t => string.Format(CultureInfo.InvariantCulture, "{0} {1} 0 0 0 0 0", t, 1000 + 100 * t))));
            return dir;
        }

        /// <summary>The load case as MainWindowViewModel.CreateExecutionModelCombination builds it.</summary>
        private static SesamWindLoadcase Loadcase(string dir, double waveHeight, bool pileSoil = false)
        {
            var settings = new SesamWindExtensionSetUpProjectSettings
            {
                StructureFile = "Jacket_T1.FEM", LoadCaseNumber = 1, SmallestWavePeriod = 2, TimeStep = 0.5, SeastatsSimulationLength = 2,
                Depth = 25, BelowMud = 0, WindForceNodeCoordinates = "0,0,20"
            };
            var combination = new SesamWindExtensionSetUpWaveWindCombination
            {
                UniqueId = Guid.NewGuid().ToString(), WaveHeight = waveHeight, ZeroCrossingPeriod = 4, MainWaveDirection = 0, Gamma = 3.3,
                WaveSeed = 7, WindInputFile = "wind.txt", WindSpeed = 10, Name = "DLC12"
            };
            return new SesamWindLoadcase
            {
                Model = new SesamWindExtensionSetUp { ProjectSettings = settings },
                Combination = combination,
                IncludeSelfWeight = true,
                Gravity = -9.81,
                RunWajac = true,
                RunMerger = true,
                RunSestra = !pileSoil,
                RunSestraReduction = pileSoil,
                RunPileSoil = pileSoil,
                RunGensod = pileSoil,
                RunSplice = pileSoil,
                RunSestraRetracking = pileSoil,
                RunFramework = true,
                UniqueId = combination.UniqueId,
                ProjectDirectory = dir,
                WorkingDirectory = Path.Combine(dir, combination.UniqueId),
                RelativeStructureFilePath = settings.StructureFile,
                WajacContext = new WajacExecutionContext { WaveLoadCaseNumber = 1, SeastateSimlength = 2, SmallestWavePeriod = 2, TimeStep = 0.5, Depth = 25 },
                WindLoadFile = combination.WindInputFile,
                WindMergeData = new WindMergeContext { IdOfNodeWhereWindForcesShallBeApplied = 5, TimeIncrement = 0.25, FemFileNumber = 1 }
            };
        }

        /// <summary>Queues the job as RunThisCombination does and waits for its final state event.</summary>
        private static TaskExecutionEvent Run(SesamWindLoadcase lc, Action<WindAnalysisJob, TaskExecutionEvent> onEvent = null)
        {
            var job = new WindAnalysisJob(WindAnalysisJob.TaskDefinitions[0], lc.UniqueId, lc) { ProjectFolderPath = lc.ProjectDirectory };
            return Wait(handler => job.PropertyChanged += handler, job.Run, e => { if (onEvent != null) onEvent(job, e); });
        }

        private static TaskExecutionEvent Wait(Action<PropertyChangedEventHandler> subscribe, Action run, Action<TaskExecutionEvent> onEvent)
        {
            var finals = new List<TaskExecutionEvent>();
            var done = new ManualResetEventSlim();
            subscribe((sender, args) =>
            {
                var e = args is JobEvent ? ((JobEvent)args).ExecutionEvent : ((BHawCJobEvent)args).ExecutionEvent;
                if (e == null) return;
                onEvent(e);
                if (e.EventType == TaskExecutionEventType.StateChange && (e.JobState == TaskExecutionJobState.Complete ||
                    e.JobState == TaskExecutionJobState.Faulted || e.JobState == TaskExecutionJobState.Cancelled))
                {
                    lock (finals) finals.Add(e);
                    done.Set();
                }
            });
            run();
            Assert.True(done.Wait(TimeSpan.FromMinutes(3)), "the job did not end");
            Thread.Sleep(200);
            return Assert.Single(finals);
        }

        private static string[] Lines(string wd, string file)
        {
            return File.ReadAllLines(Path.Combine(wd, file));
        }

        // The run names each job by its combination folder (Name-UniqueId), which is no GUID; its
        // progress and messages still reach the listeners.
        [Fact]
        public void JobNamedByItsFolderReportsProgress()
        {
            var job = new WindAnalysisJob(WindAnalysisJob.TaskDefinitions[0], "DLC12-" + Guid.NewGuid(), null);
            var events = new List<string>();
            job.PropertyChanged += (s, e) => events.Add(e.PropertyName);

            job.Progress = 0.5;
            job.StatusMessage = "Wajac";

            Assert.Equal(new[] { "Progress", "StatusMessage" }, events);
        }

        // Two combinations run in parallel; each folder ends with its Framework result (damage per node, more for
        // the higher sea), the merged load file holds the wind loads on the wind node at the finer wind step and the
        // gravity cards of the self weight, and the program reads the damage.
        [Fact]
        public void TwoCombinationsEachEndWithTheirFrameworkResult()
        {
            string dir = Workspace();
            var lcs = new[] { Loadcase(dir, 2), Loadcase(dir, 6) };
            var results = new TaskExecutionEvent[2];
            var threads = Enumerable.Range(0, 2).Select(i => new Thread(() => results[i] = Run(lcs[i]))).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());

            var damage = new List<double>();
            foreach (var lc in lcs)
            {
                Assert.Equal(TaskExecutionJobState.Completed, results[lcs.ToList().IndexOf(lc)].JobState);
                string wd = lc.WorkingDirectory;
                Assert.True(GALDALOR.Sesam.Wind.Helpers.FileHelper.FrameworkResultFileExits(lc));
                Assert.True(File.Exists(Path.Combine(wd, "Jacket_withWave_new_F1.SIN")));

                string[] merged = Lines(wd, "Jacket_withWave_new_L1.FEM");
                // Wind: node 5, nine steps of 0.25 s over 2 s, fx rising from 1000 N by 100 N/s.
                var windCards = merged.Select((l, i) => new { l, i }).Where(x => x.l.StartsWith("BNLOAD") && merged[x.i + 1].Contains("5.00000000E+00  6.00000000E+00")).ToList();
                Assert.Equal(9, windCards.Count);
                Assert.Contains("1.02500000E+03", merged[windCards[1].i + 1]);
                Assert.Equal(9, merged.Count(l => l.StartsWith("BGRAV")));
                Assert.Equal("IEND", merged.Last(l => l.Trim().Length > 0).Substring(0, 4));

                var xml = new SesamWindDamageResults.SesamWindDamageResults();
                bool safetyFactor = false;
                Assert.True(DamageRusultsManager.ReadResults(wd, "Jacket_withWave_new_F1.SIN", 1, 1, 2, 0, "AbsoluteOccurrence", "LC", 10, 0, 0, lc.Combination.WaveHeight, 4, ref safetyFactor, ref xml));
                damage.Add(xml.Beam.SelectMany(b => b.Joint).SelectMany(j => j.Position).SelectMany(p => p.Hotspot).Sum(h => h.DamageSum));
            }
            Assert.True(damage[0] > 0);
            Assert.True(damage[1] > damage[0]);
        }

        // Pile-soil: Sestra reduces to the pile heads, gensod makes the soil springs, Splice the pile head
        // displacements, Sestra retracks, Framework reads the retracked results (number 21).
        [Fact]
        public void PileSoilPathRunsReductionGensodSpliceAndRetracking()
        {
            string dir = Workspace();
            File.WriteAllLines(Path.Combine(dir, "Jacket_T21.FEM"), new[] { Card("GCOORD", 1, 0, 0, -20), Card(Iend, 0, 0, 0, 0) });
            File.WriteAllLines(Path.Combine(dir, "gensod.inp"), new[] { "LAYER 0 10 2.0E7", "LAYER 10 30 5.0E7" });
            File.WriteAllLines(Path.Combine(dir, "splice.inp"), new[] { "SPLICE INPUT", "          9 NUMVEC    NUMBER OF LOAD VECTORS TO BE ANALYZED" });
            var lc = Loadcase(dir, 3, true);

            Assert.Equal(TaskExecutionJobState.Completed, Run(lc).JobState);
            string wd = lc.WorkingDirectory;
            Assert.Contains(Lines(wd, "soil.10"), l => l == "TOTAL 1.20000000E+09");
            // The pile head loads (M21, removed by the retracking's clean-up) came to Splice: one displacement each.
            Assert.Equal(9, Lines(wd, "Jacket_U21.SIF").Count(l => l.StartsWith("RVNODDIS")));
            Assert.Contains("LOAD VECTORS 9 OF 9", Lines(wd, "SPLICE.LIS")[1]);
            Assert.True(File.Exists(Path.Combine(wd, "Jacket_withWave_new_R21.SIN")));
            Assert.True(File.Exists(Path.Combine(wd, "Jacket_withWave_new_F21.SIN")));
        }

        // With a result input file: a StructureWithResults XML is converted to SIN in the combination folder and
        // Framework alone computes the damage of its beams from the beam end forces (no Sestra file: Framework
        // first waits its 9 s for one).
        [Fact]
        public void ResultInputXmlIsConvertedAndAssessedByFramework()
        {
            string dir = Workspace();
            var material = new StructureWithResults.StructureWithResultsBeamMaterial { Name = "S355", Young = 2.1e11, PoissonsRatio = 0.3, Density = 7850, Yield = 3.55e8 };
            var model = new StructureWithResults.StructureWithResults
            {
                Node = new[] { 1, 2, 3 }.Select(n => new StructureWithResults.StructureWithResultsNode { NodeNumber = n, Z = -20 + 20 * (n - 1) }).ToArray(),
                Beam = new[] { 1, 2 }.Select(b => new StructureWithResults.StructureWithResultsBeam
                {
                    BeamNumber = b, StartNode = b, EndNode = b + 1, Material = material,
                    Pipe = new StructureWithResults.StructureWithResultsBeamPipe { OuterDiameter = 6, InnerDiameter = 5.9 },
                    DirectionalCosine = new StructureWithResults.StructureWithResultsBeamDirectionalCosine { X = 1 }
                }).ToArray(),
                Results = new StructureWithResults.StructureWithResultsResults
                {
                    // Beam 1 swings with moments growing to 1.6e7 N m, beam 2 with a tenth of them.
                    TimeSteps = Enumerable.Range(0, 5).Select(t => new StructureWithResults.StructureWithResultsResultsTimeSteps
                    {
                        TimeStepNumber = t, Time = 0.5 * t,
                        Beam = new[] { 1, 2 }.Select(b => new StructureWithResults.StructureWithResultsResultsTimeStepsBeam
                        {
                            BeamNumber = b,
                            StartResult = new StructureWithResults.ResultType { My = (t % 2 == 0 ? 1e7 : -1e7) * t / 2.5 * (b == 1 ? 1 : 0.1) },
                            EndResult = new StructureWithResults.ResultType()
                        }).ToArray()
                    }).ToArray()
                }
            };
            Assert.True(StructureWithResults.Serializer.SerializeStructure(model, Path.Combine(dir, "Tower_R1.xml")));
            var lc = Loadcase(dir, 2);
            lc.Combination.ResultInputFile = "Tower_R1.xml";
            lc.RunWajac = lc.RunMerger = lc.RunSestra = false;

            Assert.Equal(TaskExecutionJobState.Completed, Run(lc).JobState);
            Assert.True(File.Exists(Path.Combine(lc.WorkingDirectory, "Tower_R1.SIN")));
            var xml = new SesamWindDamageResults.SesamWindDamageResults();
            bool safetyFactor = false;
            Assert.True(DamageRusultsManager.ReadResults(lc.WorkingDirectory, "Tower_F1.SIN", 1, 1, 2, 0, "AbsoluteOccurrence", "LC", 10, 0, 0, 2, 4, ref safetyFactor, ref xml));
            var damage = xml.Beam.ToDictionary(b => b.ElementName, b => b.Joint.SelectMany(j => j.Position).SelectMany(p => p.Hotspot).Sum(h => h.DamageSum));
            Assert.Equal(new[] { "BEAM-1", "BEAM-2" }, damage.Keys.OrderBy(k => k));
            Assert.True(damage["BEAM-1"] > 0);
            // Damage goes with the stress range cubed: a tenth of the moment gives a thousandth.
            Assert.Equal(1e-3, damage["BEAM-2"] / damage["BEAM-1"], 6);
        }

        // A Sestra listing with an error fails the job with that message, and Framework does not run; so does a
        // SESTRA.INP that cannot be written.
        [Fact]
        public void ErrorInSestraListingFailsTheJob()
        {
            string dir = Workspace();
            var lc = Loadcase(dir, 2);
            lc.RunWajac = lc.RunMerger = false;
            Directory.CreateDirectory(lc.WorkingDirectory);
            File.WriteAllLines(Path.Combine(lc.WorkingDirectory, "Jacket_withWave_L1.FEM"), new[] { Card("BNLOAD", 1, 1, 0, 0, 99, 6, 10, 0, 0, 0, 0, 0), Card(Iend, 0, 0, 0, 0) });
            File.WriteAllLines(Path.Combine(lc.WorkingDirectory, "Jacket_withWave_S1.FEM"), new[] { "TILO              1.        2.    0.0000    0.5000    0.0000", "LCOM              1.        2.    1.0000    1.0000    1.0000" });

            var final = Run(lc);
            Assert.Equal(TaskExecutionJobState.Failed, final.JobState);
            Assert.Contains("Error reported in SESTRA.LIS", final.ErrorInfo.Message);
            Assert.Contains(Lines(lc.WorkingDirectory, "SESTRA.LIS"), l => l.Contains("*** ERROR: load case 1 loads node 99"));
            Assert.False(GALDALOR.Sesam.Wind.Helpers.FileHelper.FrameworkResultFileExits(lc));

            File.Delete(Path.Combine(lc.WorkingDirectory, "SESTRA.INP"));
            Directory.CreateDirectory(Path.Combine(lc.WorkingDirectory, "SESTRA.INP"));
            final = Run(lc);
            Assert.Equal(TaskExecutionJobState.Failed, final.JobState);
            Assert.Contains("SESTRA.INP could not be written", final.ErrorInfo.Message);
        }

        // Cancel while Wajac runs stops the job in the Cancelled state, with no result.
        [Fact]
        public void CancelStopsARunningJob()
        {
            string dir = Workspace();
            var lc = Loadcase(dir, 2);
            int cancels = 0;
            var final = Run(lc, (job, e) =>
            {
                if (e.EventType == TaskExecutionEventType.TaskStatusChanged && e.Message != null && e.Message.StartsWith("Starting process") && Interlocked.Increment(ref cancels) == 1)
                    job.Cancel();
            });
            Assert.Equal(1, cancels);
            Assert.Equal(TaskExecutionJobState.Cancelled, final.JobState);
            Assert.False(File.Exists(Path.Combine(lc.WorkingDirectory, "SESTRA.INP")));
        }

        private static BHawCJob BHawC(SesamWindLoadcase lc)
        {
            Directory.CreateDirectory(lc.WorkingDirectory);
            lc.Model.ProjectSettings.ProjectNameAnnotation = "Alpha";
            return new BHawCJob(BHawCJob.TaskDefinitions[0], lc.UniqueId, lc);
        }

        // The wave height run and the super-element run write the BHawC wave-load file (one row per time step:
        // time, six interface loads, wave elevation) into _SuperElementFiles.
        [Fact]
        public void BHawCJobWritesWaveLoadFileIntoSuperElementFiles()
        {
            string dir = Workspace();
            var lc = Loadcase(dir, 4);
            lc.CreateWaveHeightFileLoadCase = lc.RunConversionToBHawC = true;
            var job = BHawC(lc);

            Assert.Equal(TaskExecutionJobState.SUCCEEDED, Wait(h => job.PropertyChanged += h, job.Run, e => { }).JobState);
            string dat = Assert.Single(Directory.GetFiles(Path.Combine(dir, "_SuperElementFiles"), "Alpha*.dat"));
            string[] lines = File.ReadAllLines(dat);
            Assert.Equal(new[] { "8", "5" }, new[] { lines[0], lines[3] });
            string[] rows = lines.Skip(4).ToArray();
            Assert.Equal(5, rows.Length);
            Assert.Equal(8, rows[0].Split('\t').Length);
            double[] elevation = rows.Select(r => double.Parse(r.Split('\t')[7], CultureInfo.InvariantCulture)).ToArray();
            Assert.Contains(elevation, v => Math.Abs(v) > 0.01);
        }

        // The calm-sea gravity case writes SuperElementData.dat (mass, stiffness, gravity load of the 5 t), and the
        // eigenvalue case runs Sestra's eigenvalue analysis.
        [Fact]
        public void CalmSeaGravityAndEigenvalueCases()
        {
            string dir = Workspace();
            var lc = Loadcase(dir, 4);
            lc.RunCalmSeaGravityBHawCLoadCase = lc.RunBHawCEigenvalueLoadCase = true;
            lc.NumberOfEigenvaluesUsedForModalSuperPosition = 2;
            var job = BHawC(lc);

            Assert.Equal(TaskExecutionJobState.SUCCEEDED, Wait(h => job.PropertyChanged += h, job.Run, e => { }).JobState);
            string[] data = File.ReadAllLines(Path.Combine(dir, "_SuperElementFiles", "SuperElementData.dat"));
            int gravity = Array.FindIndex(data, l => l.StartsWith("4  Gravity load vector"));
            Assert.Equal(-9.81 * 5000, double.Parse(data[gravity + 3], CultureInfo.InvariantCulture), 3);
            Assert.Contains(data, l => l.StartsWith("3     Stiffness"));
            Assert.Equal(2, Lines(lc.WorkingDirectory, "SESTRA.LIS").Count(l => l.StartsWith("EIGENVALUE")));
        }

        // The "use default" helpers write each template, with the placeholders the run fills.
        [Fact]
        public void UseDefaultHelpersWriteEachTemplate()
        {
            string dir = TestFolder.Create();
            WajacInputCreator.InputFile.CopyTemplateWajacInpToFolder(dir, "WAJAC.INP");
            foreach (string name in new[] { "STATIC", "DYNAMICTIMEINTEGRATION", "DYNAMICMODALSUPERPOSITION", "PILE", "RETRACKING", "BHAWC", "BHAWCEIGENVALUE" })
            {
                File.WriteAllText(Path.Combine(dir, "SESTRA_" + name + ".INP"), "edited by the user");
                Assert.True(SestraInputCreator.InputFile.SetInputFileToDefault(dir, "SESTRA_" + name + ".INP"));
                Assert.Contains("#................................................LOADPREFIX#", File.ReadAllText(Path.Combine(dir, "SESTRA_" + name + ".INP")));
            }
            ExecutionFileHelper.CopyTemplateFrameworkJnlToProjectFolderIfNotAlreadyExists(new SesamWindLoadcase { ProjectDirectory = dir, FrameworkJournalFile = "Framework_const.jnl" });

            Assert.Contains("#...DEPTH#", File.ReadAllText(Path.Combine(dir, "WAJAC.INP")));
            Assert.Contains("#.......H#", File.ReadAllText(Path.Combine(dir, "SESTRA_DYNAMICTIMEINTEGRATION.INP")));
            Assert.Contains("#EIG#", File.ReadAllText(Path.Combine(dir, "SESTRA_DYNAMICMODALSUPERPOSITION.INP")));
            Assert.Contains("#FATIGUESTART#", File.ReadAllText(Path.Combine(dir, "Framework_const.jnl")));
        }
    }
}

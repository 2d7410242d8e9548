using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GALDALOR.BRIX.TaskExecution;
using GALDALOR.Sesam.Cloud.Client;
using GALDALOR.Sesam.Cloud.Core.Azure;
using GALDALOR.Sesam.Cloud.Service;
using GALDALOR.Sesam.Commons.IO;
using GALDALOR.Sesam.ExecutionModel;
using GALDALOR.Sesam.Wind.CloudClient;
using GALDALOR.Sesam.Wind.CloudData;
using GALDALOR.Sesam.Wind.ExecutionModel;
using Microsoft.WindowsAzure.Storage;
using SesamWindModel;
using Xunit;

namespace SesamWind.Tests
{
    [Collection("Cloud")]
    public class CloudTests
    {
        // Log in through the app.config endpoints, get the container's signature, and mirror a workspace
        // file under SesamWind/<workspace>/: upload, list (with its size), download and delete.
        [Fact]
        public void LogInAndWorkspaceFileUploadListDownloadDelete()
        {
            var client = new SesamWindCloudClient(false);
            client.SpecifyUserCredentials("user", "password");
            Assert.True(client.IsAuthenticated());
            Assert.True(new SesamWindCloudClient(true).IsAuthenticated());

            string ws = TestFolder.Create();
            string local = Path.Combine(ws, "Jacket_T1.FEM");
            File.WriteAllText(local, "IDENT     1.00000000E+00  1.00000000E+00  3.00000000E+00  0.00000000E+00\n");
            string blob = "SesamWind/" + Path.GetFileName(ws) + "/Jacket_T1.FEM";
            var helper = Container(client);

            helper.UploadFileByName(local, blob);
            var listed = helper.ListCloudBlobs().Single(b => b.Name == blob);
            Assert.Equal(new FileInfo(local).Length, listed.Properties.Length);
            Assert.Equal(File.ReadAllBytes(local), helper.ReadFile(blob));
            string copy = Path.Combine(ws, "copy", "Jacket_T1.FEM");
            Assert.True(helper.DownloadFileToDirectory(copy, blob));
            Assert.Equal(File.ReadAllText(local), File.ReadAllText(copy));
            // Downloaded over a longer old copy, the file holds the blob alone.
            string all = Path.Combine(ws, "all");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(all, blob)));
            File.WriteAllText(Path.Combine(all, blob), new string('x', 200));
            helper.DownloadFiles(all, new[] { listed.Uri });
            Assert.Equal(File.ReadAllText(local), File.ReadAllText(Path.Combine(all, blob)));

            helper.DeleteFile(blob);
            Assert.False(helper.DoBlobExists(blob));
            Assert.DoesNotContain(helper.ListCloudBlobs(), b => b.Name == blob);
        }

        // The signature opens only the user's own container; listing another one is refused.
        [Fact]
        public void SignatureGivesNothingInAnotherContainer()
        {
            var signature = new SesamWindCloudClient(false).GetConnectionToContainer(false);
            var other = new BlobHelper(signature.Endpoint, "another-user", signature.SharedSignature);

            var refused = Assert.Throws<StorageException>(() => other.ListCloudBlobs());
            Assert.Equal(403, refused.RequestInformation.HttpStatusCode);
        }

        // Two combinations submitted through the cloud client run on the service with the project's own
        // job on the uploaded workspace; the poller reports each task's progress and message, each result SIN
        // lands in its combination's folder and the jobs end Complete.
        [Fact]
        public void SubmittedCombinationsRunAndTheirResultSinsLand()
        {
            string ws = TestFolder.Create();
            var loadcases = new List<SesamWindLoadcase> { Combination(ws, 1), Combination(ws, 2) };
            var jobs = Placeholders(loadcases);
            var client = new SesamWindCloudClient(new CloudClient(1, false));
            var helper = Container(client);
            foreach (string file in Directory.GetFiles(ws))
                helper.UploadFileByName(file, "SesamWind/" + Path.GetFileName(ws) + "/" + Path.GetFileName(file));

            client.SubmitJob(loadcases, jobs, Context());
            for (int i = 0; i < 600 && jobs.Any(j => j.JobState != TaskExecutionJobState.Complete && j.JobState != TaskExecutionJobState.Faulted); i++)
                Thread.Sleep(100);

            foreach (var job in jobs)
            {
                Assert.True(TaskExecutionJobState.Complete == job.JobState, job.StatusMessage);
                Assert.Equal(1.0, job.Progress);
                string sin = client.SinFilesNames[Guid.Parse(job.JobId)];
                Assert.Equal("Result " + Path.GetFileName(sin) + " stored", job.StatusMessage);
                Assert.Contains("RVFATDAM", File.ReadAllText(sin));
            }
            Assert.Equal(ExecutionState.Finished, client.GetJobStatus().JobState);
        }

        // Cancelling a submitted job marks every combination Cancelled and the service ends the job
        // Cancelled; a job submitted afterwards is followed to its end again.
        [Fact]
        public void CancelJobEndsTheSubmittedJobCancelled()
        {
            string ws = TestFolder.Create();
            var loadcases = new List<SesamWindLoadcase> { Combination(ws, 1), Combination(ws, 2) };
            var jobs = Placeholders(loadcases);
            var client = new SesamWindCloudClient(new CloudClient(1, false));
            client.SubmitJob(loadcases, jobs, Context());

            client.CancelJob();

            Assert.All(jobs, j => Assert.Equal(TaskExecutionJobState.Cancelled, j.JobState));
            Assert.Equal(ExecutionState.Cancelled, client.GetJobStatus().JobState);

            var next = Placeholders(loadcases);
            client.SubmitJob(loadcases, next, Context());
            for (int i = 0; i < 600 && next.Any(j => j.JobState != TaskExecutionJobState.Complete && j.JobState != TaskExecutionJobState.Faulted); i++)
                Thread.Sleep(100);
            Assert.All(next, j => Assert.Equal(TaskExecutionJobState.Faulted, j.JobState));
        }

        private static BlobHelper Container(SesamWindCloudClient client)
        {
            var signature = client.GetConnectionToContainer(false);
            return new BlobHelper(signature.Endpoint, signature.ContainerName, signature.SharedSignature);
        }

        /// <summary>
        /// A combination whose result input (Jacket_R<n>.SIN) is in the workspace, so only Framework runs, as
        /// the program's CreateExecutionModelCombination sets it up.
        /// </summary>
        private static SesamWindLoadcase Combination(string ws, int n)
        {
            // The result input: two nodes and the top node's displacements over 3 s, larger for the second.
            using (var sin = new SifWriter(File.Create(Path.Combine(ws, "Jacket_R" + n + ".SIN"))))
            {
                sin.WriteCard(new SifCard("GCOORD", new double[] { 1, 0, 0, -20 }));
                sin.WriteCard(new SifCard("GCOORD", new double[] { 2, 0, 0, 20 }));
                for (int t = 0; t <= 3; t++)
                    sin.WriteCard(new SifCard("RVNODDIS", new double[] { 10, 1, 2, t, 0.01 * n * (t % 2), 0, 0, 0, 0, 0 }));
                sin.WriteCard(new SifCard("IEND", new double[] { 0, 0, 0, 0 }));
            }
            var settings = new SesamWindExtensionSetUpProjectSettings { StructureFile = "Jacket_T1.FEM" };
            var combination = new SesamWindExtensionSetUpWaveWindCombination
            {
                UniqueId = Guid.NewGuid().ToString(),
                ResultInputFile = "Jacket_R" + n + ".SIN",
                OffsetTime = 0,
                FatigueStopTime = 3
            };
            return new SesamWindLoadcase
            {
                Model = new SesamWindExtensionSetUp { ProjectSettings = settings },
                Combination = combination,
                RunFramework = true,
                UniqueId = combination.UniqueId,
                ProjectDirectory = ws,
                WorkingDirectory = Path.Combine(ws, combination.UniqueId),
                RelativeStructureFilePath = settings.StructureFile,
                WajacContext = new WajacExecutionContext { SeastateSimlength = 3 },
                WindMergeData = new WindMergeContext { FemFileNumber = n }
            };
        }

        private static List<WindAnalysisJob> Placeholders(IEnumerable<SesamWindLoadcase> loadcases)
        {
            return loadcases.Select(lc => new WindAnalysisJob(WindAnalysisJob.TaskDefinitions[0], lc.UniqueId, lc) { SupressEvents = true }).ToList();
        }

        private static Context Context()
        {
            return new Context { PropertyProbabilityMode = "Probability", AccumulateResultsYears = 20, SumOfOccurrences = 2 };
        }
    }
}

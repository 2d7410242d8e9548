using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace SesamWind.Tests
{
    /// <summary>
    /// Azure blob storage (the npm package azurite, installed under stubs/Azurite) and the Sesam cloud service
    /// stand-in (stubs/SesamCloudService, at the address of App.config), both on 127.0.0.1 while the cloud
    /// tests run.
    /// </summary>
    public sealed class CloudFixture : IDisposable
    {
        private readonly Process _azurite;
        private readonly ServiceHost _service;

        public CloudFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "SesamWind.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string azurite = Path.Combine(root, "stubs", "Azurite", "node_modules", "azurite", "dist", "src", "blob", "main.js");
            if (!File.Exists(azurite))
                throw new InvalidOperationException("Azurite is not installed: run 'npm ci --prefix stubs/Azurite'");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _azurite = Process.Start(new ProcessStartInfo("node", string.Format(
                "\"{0}\" --blobHost 127.0.0.1 --blobPort {1} --inMemoryPersistence --silent --disableTelemetry --skipApiVersionCheck --loose",
                azurite, port)) { UseShellExecute = false });
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        break;
                }
                catch (SocketException) when (i < 150)
                {
                    Thread.Sleep(200);
                }
            }

            _service = SesamCloudService.Program.Start(new Uri(SesamCloudService.Program.DefaultAddress),
                new Uri(string.Format("http://127.0.0.1:{0}/devstoreaccount1", port)), TestFolder.Create());
        }

        public void Dispose()
        {
            _service.Close();
            _azurite.Kill();
            _azurite.WaitForExit();
        }
    }

    [CollectionDefinition("Cloud")]
    public class CloudCollection : ICollectionFixture<CloudFixture>
    {
    }
}

// Stand-in for the Sesam cloud service (see SesamCloud.cs): its host on basicHttpBinding at 127.0.0.1.
using System;
using System.IO;
using System.ServiceModel;
using GALDALOR.Sesam.Cloud.Client.SesamCloudServiceReference;
using Microsoft.WindowsAzure.Storage;

namespace SesamCloudService
{
    public static class Program
    {
        /// <summary>
        /// The address the clients' app.config endpoints WSHttpBinding_ISesamCloud(_Development) point at.
        /// </summary>
        public const string DefaultAddress = "http://127.0.0.1:18733/SesamCloud";

        /// <summary>
        /// Opens the service at the address on basicHttpBinding, with blob storage at blobEndpoint
        /// (the development account, as Azurite serves it).
        /// </summary>
        public static ServiceHost Start(Uri address, Uri blobEndpoint, string workRoot)
        {
            var developmentAccount = CloudStorageAccount.DevelopmentStorageAccount;
            var account = new CloudStorageAccount(developmentAccount.Credentials, blobEndpoint ?? developmentAccount.BlobEndpoint, null, null, null);
            var host = new ServiceHost(new SesamCloud(account, workRoot), address);
            host.AddServiceEndpoint(typeof(ISesamCloud), new BasicHttpBinding { MaxReceivedMessageSize = 64 * 1024 * 1024 }, "");
            host.Open();
            return host;
        }

        /// <summary>
        /// SesamCloudService.exe [service address [blob endpoint]]; runs until Enter is pressed.
        /// </summary>
        public static void Main(string[] args)
        {
            var address = new Uri(args.Length > 0 ? args[0] : DefaultAddress);
            var blobEndpoint = args.Length > 1 ? new Uri(args[1]) : null;
            var host = Start(address, blobEndpoint, Path.Combine(Path.GetTempPath(), "SesamCloudService"));
            Console.WriteLine("Sesam cloud service stand-in at {0}; press Enter to stop.", address);
            Console.ReadLine();
            host.Close();
        }
    }
}

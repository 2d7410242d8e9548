/*
 * Extension methods that move a whole block blob to and from a byte array by staging the bytes in
 * a MemoryStream, plus a container shortcut that returns a block blob reference.
 */
using System.Linq;
using System.IO;
using Microsoft.WindowsAzure.Storage.Blob;

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
    public static class AzureStorageExtensionMethods
    {
        /// <summary>
        /// Uploads the bytes to this CloudBlockBlob
        /// </summary>
        /// <param name="blob"></param>
        /// <param name="bytes"></param>
        public static void UploadByteArray(this CloudBlockBlob blob, byte[] bytes)
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(bytes, 0, bytes.Length);
            // Rewind after writing, or the stream position sits at the end and the upload would
            // find no bytes to send.
            stream.Seek(0, SeekOrigin.Begin);
            blob.UploadFromStream(stream);
        }

        /// <summary>
        /// Downloads this CloudBlockBlob as a byte[]
        /// </summary>
        /// <param name="blob"></param>
        /// <returns></returns>
        public static byte[] DownloadByteArray(this CloudBlockBlob blob)
        {
            MemoryStream stream = new MemoryStream();
            blob.DownloadToStream(stream);
            stream.Seek(0, SeekOrigin.Begin);
            return stream.ToArray();
        }

        /// <summary>
        /// The result is always a CloudBlockBlob, so callers can use the byte-array helpers above
        /// on it directly.
        /// </summary>
        public static CloudBlockBlob GetBlobReference(this CloudBlobContainer container, string blobName)
        {
            return container.GetBlockBlobReference(blobName);
        }
    }
}

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;

  using GALDALOR.Sesam.Cloud.Core.Azure.Account;
  using GALDALOR.Sesam.Commons.Io;

  using Microsoft.WindowsAzure.Storage;
  using Microsoft.WindowsAzure.Storage.Auth;
  using Microsoft.WindowsAzure.Storage.Blob;
  using Microsoft.WindowsAzure.Storage.RetryPolicies;

  public class BlobHelper
  {
    private readonly CloudBlobClient _blobClient;

    private readonly CloudBlobContainer _blobContainer;

    private readonly bool _useSignature = false;

    public BlobHelper(string blobName, AccountInfo account, bool useHttps = false)
    {
      this.Name = blobName;

      CloudStorageAccount storageAccount = account.GetStorageAccount(useHttps);
      // The client library retries failed storage requests with exponential back-off from 500 ms,
      // up to 20 times.
      this._blobClient = new CloudBlobClient(storageAccount.BlobEndpoint, storageAccount.Credentials)
                              { RetryPolicy = new ExponentialRetry(TimeSpan.FromMilliseconds(500), 20) };
      this._blobContainer = this._blobClient.GetContainerReference(blobName);

      // Permissions are set only when this call created the container, so an existing container
      // keeps its access level.
      if (this._blobContainer.CreateIfNotExists())
      {
        var permissions = new BlobContainerPermissions { PublicAccess = BlobContainerPublicAccessType.Off };
        this._blobContainer.SetPermissions(permissions);
      }
    }

    /// <summary>
    /// Constructor for reading from Shared Access Signaure
    /// </summary>
    /// <param name="endpoint">Endpoint Uri</param>
    /// <param name="containerName">Name of container</param>
    /// <param name="signature">Shared Access token</param>
    public BlobHelper(Uri endpoint, string containerName, string signature)
    {
      // With a shared access token the container is neither created nor listed; the token decides
      // what operations succeed.
      this._blobClient = new CloudBlobClient(endpoint, new StorageCredentials(signature))
                         {RetryPolicy = new ExponentialRetry(TimeSpan.FromMilliseconds(500), 20)};

      this._blobContainer = this._blobClient.GetContainerReference(containerName);
      // Marks the token mode, in which listing all containers is replaced by this single
      // container.
      this._useSignature = true;
    }

    public CloudBlobContainer BlobContainer
    {
      get
      {
        return this._blobContainer;
      }
    }

    public DateTime LastModified
    {
      get
      {
        this._blobContainer.FetchAttributes();
        // Only the date part is returned; time of day is dropped. Value throws if the service
        // returned no timestamp.
        return this._blobContainer.Properties.LastModified.Value.Date;
      }
    }

    public IEnumerable<Uri> Blobs
    {
      get
      {
        // A flat listing returns every blob in nested virtual directories, not the directory
        // prefixes.
        var blobs = this._blobContainer.ListBlobs(null, true, BlobListingDetails.None); 
        return blobs.Select(b => b.Uri);
      }
    }

    public  string Name { get; private set; }

    public IEnumerable<CloudBlobContainer> Containers
    {
      get
      {
        return this._useSignature
                 ? new List<CloudBlobContainer>() { this._blobContainer }
                 : this._blobClient.ListContainers();
      }
    }

    /// <summary>
    /// Check if blob exist in blob storage
    /// </summary>
    /// <param name="blobName">File name</param>
    /// <returns>True if exists, false otherwise</returns>
    public bool DoBlobExists(string blobName)
    {
      CloudBlockBlob blob = this._blobContainer.GetBlockBlobReference(blobName);
      return blob.Exists();
    }

    /// <summary>
    /// Delete file from blob storage
    /// </summary>
    /// <param name="fileName">File name to delete</param>
    public void DeleteFile(string fileName)
    {
      CloudBlockBlob blob = this._blobContainer.GetBlockBlobReference(fileName);
      blob.DeleteIfExists();
    }

    /// <summary>
    /// Delete all files in blob storage in directory
    /// </summary>
    /// <param name="directory">Directory to delete from</param>
    public void DeleteDirectory(string directory)
    {
      CloudBlobDirectory dir = this._blobContainer.GetDirectoryReference(directory);
      // The recursive listing yields only blobs, but a page blob in the directory would make this
      // cast throw.
      foreach (CloudBlockBlob blob in dir.ListBlobs(true))
      {
        blob.DeleteIfExists();
      }
    }

    /// <summary>
    /// Delete all files in blob container
    /// </summary>
    public void CleanBlobContainer()
    {
      // Deletion failures are only traced, so one failing blob does not stop the remaining blobs
      // from being deleted.
      foreach (Uri blobItem in this.ListBlobsWithFlatListing())
      {
        try
        {
          CloudBlockBlob blob = new CloudBlockBlob(blobItem, this._blobClient.Credentials);
          blob.DeleteIfExists();
        }
        catch (Exception)
        {
          Trace.TraceInformation("Exception while deleting file {0}...", blobItem.ToString());
        }
      }
    }
    
    /// <summary>
    /// Delete blob container
    /// </summary>
    public void DeleteContainer()
    {
      this._blobContainer.Delete();
    }

    /// <summary>
    /// Write file to storage
    /// </summary>
    /// <param name="fileName">Name of file to write</param>
    /// <param name="data">Stream of file content</param>
    public void WriteFile(string fileName, Stream data)
    {
      CloudBlockBlob blob = this._blobContainer.GetBlockBlobReference(fileName);
      blob.UploadFromStream(data);
    }

    /// <summary>
    /// Write file to storage
    /// </summary>
    /// <param name="fileName">Name of file to write</param>
    /// <param name="data">array of bytes that is file content</param>
    public void WriteFile(string fileName, byte[] data)
    {
      CloudBlockBlob blob = this._blobContainer.GetBlockBlobReference(fileName);
      blob.UploadByteArray(data);
    }

    /// <summary>
    /// Read file from storage
    /// </summary>
    /// <param name="fileName">File name to read</param>
    /// <returns>Array of bytes that is file content</returns>
    public byte[] ReadFile(string fileName)
    {
      CloudBlockBlob blob = this._blobContainer.GetBlockBlobReference(fileName);
      byte[] data = blob.DownloadByteArray();
      return data;
    }
    
    /// <summary>
    /// Retries func up to retryCount times with a random pause of 0 to 5 seconds; after the last
    /// failure the last exception is rethrown. A retryCount of zero or less would throw a null
    /// reference.
    /// </summary>
    private T RetryFunction<T>(Func<T> func, int retryCount = 20)
    {
      Exception lastException = null;
      for (int i = 0; i < retryCount; i++)
      {
        try
        {
          T result = func.Invoke();
          return result;
        }
        catch (Exception ex)
        {
          lastException = ex;
          // A fresh Random per attempt seeded from the clock may repeat the same delay on quick
          // successive calls.
          int sleepTime = new Random().Next(0, 5000);
          System.Threading.Thread.Sleep(sleepTime);
        }
      }

      throw lastException;
    }

    /// <summary>
    /// Same retry rule as RetryFunction for actions without a result.
    /// </summary>
    private void Retry(Action a, int retryCount = 20)
    {
      Exception lastException = null;
      for (int i = 0; i < retryCount; i++)
      {
        try
        {
          a.Invoke();
          return;
        }
        catch (Exception ex)
        {
          lastException = ex;
          int sleepTime = new Random().Next(0, 5000);
          System.Threading.Thread.Sleep(sleepTime);
        }
      }

      throw lastException;
    }


    public List<Uri> ListBlobs()
    {
      // Lists only the top level, so virtual directories appear as directory entries rather than
      // their blobs.
      var blobList = this._blobContainer.ListBlobs();
      // Count() enumerates the listing once and the AddRange enumerates it again, so the storage
      // listing runs twice.
      var blobUriList = new List<Uri>(blobList.Count());
      blobUriList.AddRange(blobList.Select(blobEntry => blobEntry.Uri));
      return blobUriList;
    }

    public List<Uri> ListBlobsWithFlatListing()
    {
      var blobList = this._blobContainer.ListBlobs(null, true);
      var blobUriList = new List<Uri>(blobList.Count());
      blobUriList.AddRange(blobList.Select(blobEntry => blobEntry.Uri));
      return blobUriList;
    }

    public long GetSizeOfBlobsInContainer(string subPath)
    {
      // A null subPath sums the whole container. Cast throws if a listed item is not a block blob,
      // e.g. a page blob.
      return subPath != null ? this._blobContainer.GetDirectoryReference(subPath).ListBlobs(true).Cast<CloudBlockBlob>().Sum(blob => blob.Properties.Length) : this._blobContainer.ListBlobs(null, true).Cast<CloudBlockBlob>().Sum(blob => blob.Properties.Length);
    }

    public long GetSizeOfBlob(string path)
    {
      CloudBlockBlob cloudBlockBlob = this._blobContainer.GetBlockBlobReference(path);
      cloudBlockBlob.FetchAttributes();
      return cloudBlockBlob.Properties.Length;
    }

    public DateTimeOffset? GetLastModifiedUtc(string path)
    {
      // Returns null if the service provides no modification time.
      CloudBlockBlob cloudBlockBlob = this._blobContainer.GetBlockBlobReference(path);
      cloudBlockBlob.FetchAttributes();
      return cloudBlockBlob.Properties.LastModified;
    }

    public string GetBlobUri(string blobName)
    {
      CloudBlockBlob cloudBlobBlockBlob = this._blobContainer.GetBlockBlobReference(blobName);
      return cloudBlobBlockBlob.Uri.AbsoluteUri;
    }

    public IEnumerable<CloudBlockBlob> ListCloudBlobs()
    {
      var blobItems = new List<CloudBlockBlob>();
      var blobResults = this._blobContainer.ListBlobs(null, true);

      foreach (var blob in blobResults)
      {
        // The list entry's absolute URI is used as the blob reference so FetchAttributes can fill
        // in properties and metadata.
        var cloudBlob = new CloudBlockBlob(blob.Uri, this._blobClient.Credentials);
        cloudBlob.FetchAttributes(); // to get information about the blob
        blobItems.Add(cloudBlob);
      }

      return blobItems;
    }
    
    /// <summary>
    /// Upload blob to storage
    /// </summary>
    /// <param name="blobName">Name of file to write</param>
    /// <param name="output">Stream of data to write</param>
    public void UploadStream(string blobName, Stream output)
    {
      // Rewinds first, so a stream just written by the caller uploads from its start; the stream
      // must be seekable.
      output.Position = 0;
      CloudBlockBlob blob = this._blobContainer.GetBlockBlobReference(blobName);
      blob.UploadFromStream(output);
    }

    /// <summary>
    /// Download file from blob storage to memory 
    /// </summary>
    /// <param name="blobname">Blob name</param>
    /// <returns>Memory stream from blob data</returns>
    public MemoryStream DownloadToStream(string blobname)
    {
      var stream = new MemoryStream();
      CloudBlockBlob blob = this._blobContainer.GetBlockBlobReference(blobname);
      blob.DownloadToStream(stream);
      stream.Flush();
      // Rewound so the caller can read the downloaded content from the beginning.
      stream.Seek(0, SeekOrigin.Begin);
      return stream;
    }

    public IEnumerable<Uri> ListBlobs(string directoryPath, bool recursively = true, Func<IListBlobItem, bool> query = null)
    {
      // Local separators are turned into "/" so a Windows path like "a\b" maps to the blob virtual
      // path "a/b".
      var dirs = directoryPath.Split(System.IO.Path.DirectorySeparatorChar);
      directoryPath = string.Join("/", dirs);

      // Throws on an empty directoryPath, since Substring needs at least one character.
      var lastChar = directoryPath.Substring(directoryPath.Length - 1);
      // The prefix must end in "/" so the later comparison with joined URI segments, which always
      // end in "/", can match.
      if (!lastChar.Equals("/"))
      {
        directoryPath += "/";
      }

      var directory = this._blobContainer.GetDirectoryReference(directoryPath);
      var files = directory.ListBlobs(recursively);

      var blobs = query != null ? files.Where(query).Select(blobEntry => blobEntry.Uri) : files.Select(blobEntry => blobEntry.Uri);
      foreach (var uri in blobs)
      {
        // A recursive listing already contains only blobs under the directory, so no filtering is
        // needed.
        if (recursively)
        {
          yield return uri;
          continue;
        }

        var segments = uri.Segments.ToList();
        // Removes the last segment, the file name itself, so only folder segments remain.
        segments.RemoveAt(segments.Count - 1);
        // Drops the first two URI segments, which are "/" and the container name, leaving the
        // blob's own folder path, e.g. "dir/sub/", for comparison with directoryPath.
        segments.RemoveAt(1);
        segments.RemoveAt(0);
        // Non-recursive listing still returns nested prefixes; keep only entries whose parent
        // folder equals directoryPath exactly, ignoring case.
        if (string.Compare(directoryPath, string.Join(string.Empty, segments), StringComparison.InvariantCultureIgnoreCase) != 0)
        {
          continue;
        }

        yield return uri;
      }
    }

    /// <summary>
    /// Recursively updated file(s) from source directory to blob storage
    /// </summary>
    /// <param name="sourceDirectoryPath">Path to source directory</param>
    /// <param name="rootDirectory">Root directory (virtual directory</param>
    /// <param name="recursively">Should files be updated recursively</param>
    public void UploadFiles(string sourceDirectoryPath, string rootDirectory, bool recursively)
    {
      if (!Directory.Exists(sourceDirectoryPath))
      {
        var exceptionMessage = string.Format("Source directory {0} does not exist", sourceDirectoryPath);
        throw new ArgumentException(exceptionMessage);
      }

      string[] files = recursively ? Directory.GetFiles(sourceDirectoryPath, "*.*", SearchOption.AllDirectories) : Directory.GetFiles(sourceDirectoryPath);

      this.UploadFiles(files, rootDirectory);
    }

    /// <summary>
    /// Upload files from source to blob storage
    /// </summary>
    /// <param name="files">List of files to upload</param>
    /// <param name="rootDirectory">Virtual storage directory</param>
    public void UploadFiles(IEnumerable<string> files, string rootDirectory)
    {
      foreach (string file in files)
      {
        this.UploadFile(file, rootDirectory);
      }
    }

    /// <summary>
    /// Upload file to blob storage
    /// </summary>
    /// <param name="filePath">Name of file to upload</param>
    /// <param name="rootDirectory">Root directory</param>
    public void UploadFile(string filePath, string rootDirectory)
    {
      if (!File.Exists(filePath))
      {
        var exceptionMessage = string.Format("File {0} not found", filePath);
        throw new ArgumentException(exceptionMessage);
      }

      // The blob name is the file path relative to rootDirectory, so local sub-folders become
      // virtual directories.
      string blobName = PathHelper.GetRelativePath(rootDirectory, filePath);

      FileStream srcFile = File.OpenRead(filePath);      
      var content = new byte[srcFile.Length];
      // The whole file is read into memory before upload, so file size is bounded by available
      // memory.
      srcFile.Read(content, 0, content.Length);
      srcFile.Close();

      this.WriteFile(blobName, content);
    }

    /// <summary>
    /// Upload file to blob storage
    /// </summary>
    /// <param name="filePath">Name of file to upload</param>
    /// <param name="blobName">Name of file in blob storage</param>
    public void UploadFileByName(string filePath, string blobName)
    {
      if (!File.Exists(filePath))
      {
        var exceptionMessage = string.Format("File {0} not found", filePath);
        throw new ArgumentException(exceptionMessage);
      }

      FileStream srcFile = File.OpenRead(filePath);
      var content = new byte[srcFile.Length];
      srcFile.Read(content, 0, content.Length);
      srcFile.Close();
      
      this.WriteFile(blobName, content);
    }

    /// <summary>
    /// Download to files from storage to local directory
    /// </summary>
    /// <param name="targetRootDirectory">Target local directory</param>
    /// <param name="blobs">Blobs to be downloaded. if null - download all blobs</param>
    public void DownloadFiles(string targetRootDirectory, IEnumerable<Uri> blobs = null)
    {
      if (!Directory.Exists(targetRootDirectory))
      {
        Directory.CreateDirectory(targetRootDirectory);
      }

      if (blobs == null)
      {
        // With no list given, every blob in the container is downloaded, recursively flattened.
        blobs = this.Blobs;
      }

      foreach (Uri blobUri in blobs)
      {
        CloudBlockBlob blob = new CloudBlockBlob(blobUri, this._blobClient.Credentials);
        // Blobs listed earlier may have been deleted since; missing ones are skipped rather than
        // failing the whole download.
        if (!this.DoBlobExists(blob))
        {
          continue;
        }

        // The trailing "/" makes MakeRelativeUri treat the container as a folder; without it the
        // container name would remain in the relative path.
        var containerUri = new Uri(this._blobContainer.Uri + "/");
        Uri relativeUri = containerUri.MakeRelativeUri(blobUri);
        // The relative URI keeps "/" separators and may stay escaped, so names with spaces or
        // special characters can produce an escaped local file name.
        string targetFilePath = Path.Combine(targetRootDirectory, relativeUri.ToString());
        string directoryName = Path.GetDirectoryName(targetFilePath);

        if (!Directory.Exists(directoryName))
        {
          Directory.CreateDirectory(directoryName);
        }

        // Create truncates an existing file, so no bytes of a longer old copy remain.
        blob.DownloadToFile(targetFilePath, FileMode.Create);
      }
    }

    private bool DoBlobExists(CloudBlockBlob blob)
    {
      return blob.Exists();
    }

    /// <summary>
    /// Downloads single file from blob storage
    /// </summary>
    /// <param name="targetRootDirectory">Target file directory</param>
    /// <param name="f">Blob name of file to download</param>
    public void DownloadFile(string targetRootDirectory, string f)
    {
        byte[] content = this.ReadFile(f);

        // An empty blob writes no file at all, so zero-length files are never reproduced locally.
        if (content != null && content.Length > 0)
        {
            string targetFilePath = Path.Combine(targetRootDirectory, f);
            string directoryName = Path.GetDirectoryName(targetFilePath);

            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            File.WriteAllBytes(targetFilePath, content);
        }
    }

    /// <summary>
    /// Downloads a single file from blob storage
    /// </summary>
    /// <param name="directory">Directory to write file to</param>
    /// <param name="file">Blob name of file to download</param>
    public bool DownloadFileToDirectory(string directory, string file)
    {
        // Returns false for an empty blob and writes nothing.
        byte[] content = this.ReadFile(file);

        if (content != null && content.Length > 0)
        {
            // The directory parameter is the full target file path; its parent folder is what gets
            // created.
            var directoryName = Path.GetDirectoryName(directory);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            File.WriteAllBytes(directory, content);

            return true;
        }

        return false;
    }
  }
}

using System;
using System.Runtime.Serialization;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;

namespace GALDALOR.Sesam.Cloud.Core.Azure.Account
{
    /// <summary>
    /// Information necessary to connect to a cloud storage account.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AccountInfo
    {
        #region Fields

        /// <summary>
        /// Only the default constructor sets this, so instances built from a connection string or
        /// from a name and key connect to the real account.
        /// </summary>
        private bool useEmulator;
        private bool _useHttps;

        /// <summary>
        /// The storage account's connection string.
        /// </summary>
        private string connectionString;

        /// <summary>
        /// The name of the account.
        /// </summary>
        private string accountName;

        /// <summary>
        /// The key to the account. Keep this secure!!
        /// </summary>
        private string accountKey;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AccountInfo()
        {
            // A default-constructed instance always targets the development storage emulator and
            // ignores any name or key.
            useEmulator = true;
            UseHttps = false;
        }

        public bool UseHttps
        {
            get { return _useHttps; }
            set { _useHttps = value; }
        }

        /// <summary>
        /// Accepts an Azure connection string.
        /// </summary>
        /// <param name="connectionString"></param>
        public AccountInfo(string connectionString)
        {
            // The parsed key is exported and stored as Base64 so that GetStorageAccount can
            // rebuild the credentials from the name and key alone.
            var account = CloudStorageAccount.Parse(connectionString);
            AccountName = account.Credentials.AccountName;
            AccountKey = Convert.ToBase64String(account.Credentials.ExportKey());
        }

        /// <summary>
        /// Constructor that accepts the account name and key as parameters.
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="accountKey"></param>
        public AccountInfo(string accountName, string accountKey)
        {
            this.AccountName = accountName;
            this.AccountKey = accountKey;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Return a Microsoft.WindowsAzure.Storage.CloudStorageAccount 
        /// </summary>
        /// <param name="useHttps">Specifies how the endpoints in the connection string should be when get_x_Endpoint
        /// properties are called. When the connection string is to be used against the emulator, this causes the
        /// connection string to be discarded and ignored.</param>
        /// <returns></returns>
        public CloudStorageAccount GetStorageAccount(bool useHttps)
        {
            // With the emulator selected, the useHttps argument and the stored name and key are
            // all ignored.
            if (useEmulator)
            {
                return CloudStorageAccount.DevelopmentStorageAccount;
            }

            var credentials = new StorageCredentials(AccountName, AccountKey);
            // The endpoints are derived from the account name, using HTTPS when useHttps is true.
            var account = new CloudStorageAccount(credentials, useHttps);
            return account;
        }

        public CloudStorageAccount GetStorageAccount()
        {
            // This uses the UseHttps property, which is false unless a caller sets it.
            return GetStorageAccount(UseHttps);
        }

        #endregion

        #region Properties

        /// <summary>
        /// This member is serialized, but no constructor shown here ever assigns it.
        /// </summary>
        [DataMember]
        public string ConnectionString
        {
            get { return connectionString; }
            private set { connectionString = value; }
        }

        [DataMember]
        public string AccountName
        {
            get { return accountName; }
            private set { accountName = value; }
        }

        [DataMember]
        public string AccountKey
        {
            get { return accountKey; }
            private set { accountKey = value; }
        }

        #endregion
    }
}

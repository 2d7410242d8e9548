using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Diagnostics;
using System.Linq;
using System.Net;

using GALDALOR.Sesam.Cloud.Core.Azure.Account;
using Microsoft.WindowsAzure.Storage.Queue;
using Microsoft.WindowsAzure.Storage.Queue.Protocol;
using Microsoft.WindowsAzure.Storage.RetryPolicies;
using Microsoft.WindowsAzure.Storage.Blob;

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
    /// <summary>
    /// QueueHelper makes it possible to work with relatively persistent queues from a stateless client/server network. 
    /// The design has a peer-to-peer lookalike, so that any client or server can read/write from any remote queue using this helper. 
    /// </summary>   
    public class QueueHelper
    {
        private readonly string _queueName;
        private readonly CloudQueue _queue;
        private readonly CloudQueueClient _queueStorageClient;

        /// <summary>
        /// Enable stateless communication between servers
        /// </summary>        
        /// <param name="queueName">Name assigned to the queue</param>
        /// <param name="account">The Azure storage account parameters</param>
        /// <param name="connectionLimit">Maximum concurrent connections</param>
        /// <param name="useHttps">Specify if communication is encrypted</param>
        /// <param name="createIfNotExists">Create the repository in general storage account</param>
        public QueueHelper(string queueName, AccountInfo account, int connectionLimit = 20, bool useHttps = false, bool createIfNotExists = true)
        {
            AccountInfo = account;
            _queueName = queueName;
            // Only the first constructor sets AccountInfo and tunes the endpoint's service point;
            // the other two leave AccountInfo null and keep whatever client settings they are
            // given.
            var storageAccount = account.GetStorageAccount(useHttps);
            var servicePoint = ServicePointManager.FindServicePoint(storageAccount.QueueEndpoint);
            // Nagle is turned off so small queue requests go out at once instead of being held
            // back to be merged with later ones.
            servicePoint.UseNagleAlgorithm = false;
            // The limit applies process-wide to every client that talks to this queue endpoint,
            // not just to this instance.
            servicePoint.ConnectionLimit = connectionLimit;
            // Each failed call is retried up to 20 times, starting from a 500 ms delay that grows
            // on each attempt, so one call can block for a long time before it throws.
            _queueStorageClient = new CloudQueueClient(storageAccount.QueueEndpoint, storageAccount.Credentials) { DefaultRequestOptions = { RetryPolicy = new ExponentialRetry(TimeSpan.FromMilliseconds(500), 20) } };
            _queue = _queueStorageClient.GetQueueReference(queueName);
            if(createIfNotExists)
            {
                _queue.CreateIfNotExists();
            }
        }

        public QueueHelper(string queueName, Microsoft.WindowsAzure.Storage.Queue.CloudQueueClient queueClient)
        {
            _queueName = queueName;
            _queue = queueClient.GetQueueReference(queueName);
        }

        public QueueHelper(CloudQueue queue)
        {
            _queueName = queue.Name;
            _queue = queue;
        }
        
        /// <summary>
        /// The storage account settings
        /// </summary>
        public AccountInfo AccountInfo {get; private set;}

        public static bool Exists(string queueName, AccountInfo account)
        {
            // Always uses HTTP here, whatever the instance constructors were given.
            var storageAccount = account.GetStorageAccount(false);
            var client = new CloudQueueClient(storageAccount.QueueEndpoint, storageAccount.Credentials) { DefaultRequestOptions = { RetryPolicy = new ExponentialRetry(TimeSpan.FromMilliseconds(500), 20) } };
            return client.GetQueueReference(queueName).Exists();
        }

        public static IEnumerable<QueueHelper> ListQueues(string queueNamePrefix, AccountInfo account)
        {
            var storageAccount = account.GetStorageAccount(false);
            var client = new CloudQueueClient(storageAccount.QueueEndpoint, storageAccount.Credentials) { DefaultRequestOptions = { RetryPolicy = new ExponentialRetry(TimeSpan.FromMilliseconds(500), 20) } };
            // The returned helpers wrap the listed queues directly: no create call is made and
            // AccountInfo stays null on them.
            return client.ListQueues(queueNamePrefix, QueueListingDetails.None).Select(q => new QueueHelper(q));
        }

        /// <summary>
        /// Name of queue
        /// </summary>
        public string QueueName
        {
            get { return _queueName; }
        }

        /// <summary>
        /// Underlying Azure storage client implementation of the queue
        /// </summary>
        public CloudQueue Queue
        {
            get { return _queue; }
        }

        #region Put messages
        /// <summary>
        /// Put message to end of queue
        /// </summary>
        /// <param name="message"></param>
        public void PutMessage(string message)
        {
            PutMessage(new CloudQueueMessage(message));
        }

        /// <summary>
        /// Put binary message to end of queue
        /// </summary>
        /// <param name="message"></param>
        public void PutMessage(byte[] message)
        {
            PutMessage(new CloudQueueMessage(message));
        }

        /// <summary>
        /// Put message to end of queue asynchronously.
        /// </summary>
        /// <param name="message"></param>
        public void PutMessageAsync(string message, Action<object> a = null, object o = null)
        {
            PutMessageAsync(new CloudQueueMessage(message), a, o);
        }

        /// <summary>
        /// Put binary message to end of queue asynchronously.
        /// </summary>
        /// <param name="message"></param>
        public void PutMessageAsync(byte[] message, Action<object> a = null, object o = null)
        {
            PutMessageAsync(new CloudQueueMessage(message), a, o);
        }
        #endregion
        #region Get messages

        /// <summary>
        /// Get a message from the queue without destroying it
        /// </summary>
        /// <returns></returns>
        public string PeekMessage()
        {
            // The id and pop receipt are filled in but never handed back to the caller.
            string id = "", popId = "";
            // Unlike PeekBinaryMessage, this goes through a real get, so the message disappears
            // for its visibility timeout and comes back afterwards.
            return GetMessage(ref id, ref popId, false);
        }
        /// <summary>
        /// Get message from queue, delete the message from the queue
        /// </summary>
        /// <returns></returns>
        public string GetMessage()
        {
            string id = "", popId = "";
            return GetMessage(ref id, ref popId, true);
        }

        /// <summary>
        /// Get message from queue, and choose if it should be destroyed or left on the queue
        /// </summary>
        /// <returns></returns>
        public string GetMessage(ref string id, ref string popId, bool destructiveGet)
        {
            string retVal = null;
            try
            {
                // Returns null when the queue is empty, and then the ref arguments keep the values
                // the caller passed in.
                var message = _queue.GetMessage();
                if (null != message)
                {
                    // The id and pop receipt are kept so the caller can delete the message later
                    // with DeleteMessage(id, popId).
                    retVal = message.AsString;
                    id = message.Id;
                    popId = message.PopReceipt;
                    if (destructiveGet)
                    {
                        // The message has been read before it is deleted, so if the delete throws,
                        // the text is still returned and the message reappears once its visibility
                        // timeout ends.
                        _queue.DeleteMessage(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // All errors are swallowed and logged; callers get null and cannot tell a failure
                // from an empty queue.
                Trace.TraceError(String.Format("Exception when processing queue item. Message: '{0}'", ex.Message));
            }
            return retVal;
        }
        /// <summary>
        /// Get a binary message from the queue without destroying it
        /// </summary>
        /// <returns></returns>
        public byte[] PeekBinaryMessage()
        {
            byte[] retVal = null;
            try
            {
                var message = _queue.PeekMessage();
                if (null != message)
                {
                    retVal = message.AsBytes;
                }
            }
            catch (Exception ex)
            {
                // A five-second pause on failure slows down callers that poll in a tight loop; the
                // text get and peek do not pause.
                System.Threading.Thread.Sleep(5000);
                Trace.TraceError(String.Format("Exception when processing queue item. Message: '{0}'", ex.Message));
            }
            return retVal;
        }

        /// <summary>
        /// Default GET is destructive
        /// </summary>
        /// <returns></returns>
        public byte[] GetBinaryMessage()
        {
            string id = "", popId = "";
            return GetBinaryMessage(ref id, ref popId, true);
        }

        /// <summary>
        /// Get binary message from queue, and choose if it should be destroyed or left on the queue
        /// </summary>
        /// <returns></returns>
        public byte[] GetBinaryMessage(ref string id, ref string popId, bool destructiveGet)
        {
            byte[] retVal = null;
            try
            {
                var message = _queue.GetMessage();
                if (null != message)
                {
                    retVal = message.AsBytes;
                    id = message.Id;
                    popId = message.PopReceipt;
                    if (destructiveGet)
                    {
                        _queue.DeleteMessage(message);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Threading.Thread.Sleep(5000);
                Trace.TraceError(String.Format("Exception when processing queue item. Message: '{0}'", ex.Message));
            }
            return retVal;
        }

        /// <summary>
        /// Get up to 32 messages from the queue
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CloudQueueMessage> GetMessages()
        {
           // The queue service returns at most 32 messages per request. These are hidden, not
           // deleted; each one must be deleted with DeleteMessage before its timeout ends.
           return _queue.GetMessages(32);
        }

        #endregion
        #region Delete messages
        /// <summary>
        /// Delete message from queue
        /// </summary>
        /// <param name="id">Identifier of message</param>
        /// <param name="popId">Identifier of 'un-destructive' GET</param>
        public void DeleteMessage(string id, string popId)
        {
            _queue.DeleteMessage(id, popId);
        }

        /// <summary>
        /// Delete message from queue
        /// </summary>
        /// <param name="msg"></param>
        public void DeleteMessage(CloudQueueMessage msg)
        {
            _queue.DeleteMessage(msg);
        }

        /// <summary>
        /// Clear complete queue
        /// </summary>
        public void Clear()
        {
            _queue.Clear();
        }
        #endregion

        private void PutMessage(CloudQueueMessage message)
        {
            _queue.AddMessage(message);
        }

        private void PutMessageAsync(CloudQueueMessage message, Action<object> a = null, object o = null)
        {            
            // The callback runs on completion whether the add worked or failed: EndAddMessage is
            // never called, so errors are never seen.
            _queue.BeginAddMessage(message, r => { if (a != null)a(o);}, null); 
        }
    }
}

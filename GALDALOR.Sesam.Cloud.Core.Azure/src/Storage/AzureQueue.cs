/*
 * A typed queue that serializes messages of T to bytes through QueueHelper and deserializes them
 * again on Peek and Pop. An IQueueable message whose serialized form exceeds MaxQueueMessageSize
 * is written to the largemessages blob container under its MessageId. In its place, a fresh T
 * carrying only ContentIsBlobbed and BlobReference is queued. Readers resolve such placeholders by
 * loading the blob, and Pop then deletes it in a background task.
 */
using System;
using System.Collections.Generic;
using GALDALOR.Sesam.Cloud.Core.Azure.Account;
using GALDALOR.Sesam.Commons.Serialization;
using GALDALOR.Sesam.Service.Model;
using GALDALOR.Sesam.Service.Environment.NET;
using GALDALOR.Sesam.Commons;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace GALDALOR.Sesam.Cloud.Core.Azure.Storage
{
    public class AzureQueue<T> where T : class, new()
    {
        public const string LargeMessageQueueBlob = "largemessages";
        #region Constructor

        /// <summary>
        /// Runs once per closed T. If the type registry does not yet hold T, a TypeLookup is
        /// registered under ITypeLookup.
        /// </summary>
        static AzureQueue()
        {
            if (!TypeRegistry.Current.Contains<T>())
            {
                TypeRegistry.Current.Register<ITypeLookup>(new TypeLookup());
            }
        }

        public AzureQueue(string queueName, AccountInfo accountInfo, int connectionLimit = Constants.DefaultQueueConnectionLimit, bool useHttps = false, bool createIfNotExists = true)
        {
            this.QueueHelper = new QueueHelper(queueName, accountInfo, connectionLimit, useHttps, createIfNotExists);
            AccountInfo = accountInfo;
        }

        public AzureQueue(string queueName, AccountInfo accountInfo, bool createIfNotExists)
        {
            this.QueueHelper = new QueueHelper(queueName, accountInfo, Constants.DefaultQueueConnectionLimit, false, createIfNotExists);
            AccountInfo = accountInfo;
        }

        /// <summary>
        /// The account is taken from the given helper, so the large-message blobs use the same
        /// account as the queue.
        /// </summary>
        public AzureQueue(QueueHelper queueHelper)
        {
            this.QueueHelper = queueHelper;
            AccountInfo = queueHelper.AccountInfo;
        }

        #endregion

        #region Properties
        /// <summary>
        /// When set, Put serializes with these extra types. Peek and Pop always build their helper
        /// without them.
        /// </summary>
        public IEnumerable<Type> KnownTypes { get; set; }
        public AccountInfo AccountInfo { get; private set; }

        public QueueHelper QueueHelper { get; set; }
        #endregion

        #region Queue Methods

        /// <summary>
        /// Inserts a message at the end of the queue.
        /// </summary>
        /// <param name="message"></param>
        public void Put(T message, bool async = true)
        {
            SerializationHelper<T> serializationHelper = KnownTypes != null ? new SerializationHelper<T>(KnownTypes) : new SerializationHelper<T>();
            try
            {
                byte[] bytes = serializationHelper.Serialize(message);
                // Example: with a limit of 48 * 1024 = 49152 bytes, a 60000-byte IQueueable goes
                // to a blob. A 60000-byte message that is not IQueueable is still sent directly.
                if (message is IQueueable && bytes.Length > Constants.MaxQueueMessageSize)
                {
                    IQueueable queueableMessage = message as IQueueable;
                    string messageId = queueableMessage.MessageId;

                    BlobHelper largeMessagesContainer = new BlobHelper(LargeMessageQueueBlob, AccountInfo, false);
                    // The placeholder is a new T from its parameterless constructor, so only the
                    // two members set here travel in the queue. The recursive Put repeats the size
                    // check on it.
                    T tinyMessage = new T();
                    var tiny = tinyMessage as IQueueable;
                    tiny.ContentIsBlobbed = true;
                    tiny.BlobReference = messageId;

                    // The blob write comes before the placeholder is queued. Any failure in this
                    // block, blob or queue errors included, is rethrown as a
                    // SerializationException wrapping the original.
                    largeMessagesContainer.WriteFile(messageId, bytes);
                    Put(tinyMessage, async);
                }
                else
                {
                    PutBytes(async, bytes);
                }
            }
            catch (Exception e)
            {
                throw new SerializationException("Object could not be serialized.", e);
            }
        }

        private void PutBytes(bool async, byte[] bytes)
        {
            if (async)
            {
                QueueHelper.PutMessageAsync(bytes, null, null);
            }
            else
            {
                QueueHelper.PutMessage(bytes);
            }
        }

        /// <summary>
        /// Views the message at the front of the queue without removing it.
        /// </summary>
        /// <returns></returns>
        public T Peek()
        {
            var serializationHelper = new SerializationHelper<T>();
            var bytes = QueueHelper.PeekBinaryMessage();
            // No bytes yield default(T), which is null since T is a class. Peek has no try block,
            // so its errors are not wrapped.
            if (bytes == null)
            {
                return default(T);
            }
            var message = serializationHelper.Deserialize(bytes);
            // Peek reads the blobbed body but leaves the blob in place, because the message is not
            // removed.
            if (message is IQueueable && (message as IQueueable).ContentIsBlobbed)
            {
                var mId = (message as IQueueable).BlobReference;
                var largeMessagesContainer = new BlobHelper(LargeMessageQueueBlob, AccountInfo, false);
                var bmessage = largeMessagesContainer.ReadFile(mId);
                message = serializationHelper.Deserialize(bmessage);
            }
            return message;
        }

        /// <summary>
        /// Processes and removes the message at the front of the queue.
        /// </summary>
        /// <returns>The message at the front of the queue</returns>
        public T Pop()
        {
            var serializationHelper = new SerializationHelper<T>();
            var bytes = QueueHelper.GetBinaryMessage();
            if (bytes == null)
            {
                return default(T);
            }

            try
            {
                var message = serializationHelper.Deserialize(bytes);
                if (message is IQueueable && (message as IQueueable).ContentIsBlobbed)
                {
                    var mid = (message as IQueueable).BlobReference;
                    var largeMessagesContainer = new BlobHelper(LargeMessageQueueBlob, AccountInfo, false);
                    var bmessage = largeMessagesContainer.ReadFile(mid);
                    message = serializationHelper.Deserialize(bmessage);

                    // The blob is deleted on a separate task after its body has been read, so Pop
                    // neither waits for the delete nor observes its outcome.
                    var t = new Task( ()=> largeMessagesContainer.DeleteFile(mid) );
                    t.Start();
                }
                return message;
            }
            catch (Exception e)
            {
                throw new SerializationException("Object could not be deserialized.", e);
            }
        }

        /// <summary>
        /// Tries to remove and return the object at the front of the queue.
        /// </summary>
        /// <param name="message"></param>
        /// <returns>True, if an element was removed and returned, false otherwise</returns>
        public bool TryPop(out T message)
        {
            try
            {
                message = Pop();
                // A null result gives false. Any exception from Pop is swallowed and also gives
                // false, so the caller cannot tell a deserialization failure from a null result.
                return (message != null);
            }
            catch
            {
                message = default(T);
                return false;
            }
        }

        /// <summary>
        /// Removes all messages from the queue. Note: This will remove all messages currently in the queue,
        /// even if they have been marked as invisible.
        /// </summary>
        public void Clear()
        {
            QueueHelper.Clear();
        }
        #endregion
    }
}

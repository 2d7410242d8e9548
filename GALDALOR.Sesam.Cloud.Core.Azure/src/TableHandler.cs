/*
 * Wraps one Azure table as a typed store of TableServiceEntity rows, using a WCF Data Services
 * context that the handler owns. The constructor builds a table client with exponential retry,
 * creates the table if it is missing, and then sets up a fresh context. Add, Update and Delete
 * only stage changes on that context; nothing is sent until Save is called. The single-entity
 * Update and Delete replace the context first, so any changes staged earlier and not yet saved are
 * discarded. ExecuteQuery collects every segment of a query, and Clear removes all rows partition
 * by partition.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;

using GALDALOR.Sesam.Cloud.Core.Azure.Account;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using Microsoft.WindowsAzure.Storage.Table.DataServices;

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
    /// <summary>
    /// Interface describing table-functionality
    /// </summary>
    /// <typeparam name="TData"></typeparam>
    public interface ITableHandler<TData> where TData : TableServiceEntity 
    {
        string TableName { get; set; }
        TableServiceContext DataContext { get; set;}
        bool CreateTableIfNotExist();
        IQueryable<TData> Get();
        IEnumerable<TData> ExecuteQuery(IQueryable<TData> query);
        void Add(TData data);
        void Update(TData data);
        void Delete(TData data);
        void Delete(IEnumerable<TData> records);
        void Save();
        void Save(SaveChangesOptions saveOptions);
        void Clear();
    }

    /// <summary>
    /// Implementation of table functionality
    /// </summary>
    /// <typeparam name="TData"></typeparam>
    public class TableHandler<TData> : ITableHandler<TData> where TData : TableServiceEntity
    {
        private readonly CloudStorageAccount _storageAccount;
        private readonly CloudTableClient _client;

        /// <summary>
        /// Create class to handle storage account interaction
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="accountInfo"></param>
        /// <param name="useHttps"></param>
        public TableHandler(string tableName, AccountInfo accountInfo, bool useHttps = false)
        {
            TableName = tableName;
            _storageAccount = accountInfo.GetStorageAccount(useHttps);
            // Each request is retried with exponential back-off, starting from a 500 ms delta, for
            // at most 20 attempts.
            _client = new CloudTableClient(new Uri(_storageAccount.TableEndpoint.ToString()), _storageAccount.Credentials) { RetryPolicy = new Microsoft.WindowsAzure.Storage.RetryPolicies.ExponentialRetry(TimeSpan.FromMilliseconds(500), 20) };
            Table = _client.GetTableReference(tableName);
            // Runs on every construction, so building a handler always makes a call to the storage
            // service.
            Table.CreateIfNotExists();
            ReSetServiceContext();
        }

        private void ReSetServiceContext()
        {
            DataContext = _client.GetTableServiceContext();
            // Queries for entities that do not exist give empty results instead of throwing.
            DataContext.IgnoreResourceNotFoundException = true;
            // With NoTracking, loaded entities are not tracked by the context, so Update and
            // Delete must attach them first.
            DataContext.MergeOption = MergeOption.NoTracking;
        }

        public CloudTable Table { get; private set; }                

        public string TableName { get; set; }
        public TableServiceContext DataContext { get; set; }

        public bool CreateTableIfNotExist()
        {
            return Table.CreateIfNotExists();
        }

        public IQueryable<TData> Get()
        {
            return DataContext.CreateQuery<TData>(TableName);
        }

        /// <summary>
        ///  ExecuteQuery ensures that the request gets continuation tokens appended, and 
        ///  not throttled
        /// </summary>
        public IEnumerable<TData> ExecuteQuery(IQueryable<TData> query)
        {
            List<TData> objects = new List<TData>();
            var cloudTableQuery = query.AsTableServiceQuery(DataContext);
            TableQuerySegment<TData> result = null;
            do
            {
                // The first pass sends a null token; each later pass sends the previous segment's
                // token. EndExecuteSegmented is called right away, so the loop blocks until each
                // segment arrives.
                var t = cloudTableQuery.BeginExecuteSegmented(result != null ? result.ContinuationToken : null, null, null);
                result = cloudTableQuery.EndExecuteSegmented(t);
                objects.AddRange(result.Results);
            }
            while (result.ContinuationToken != null);
            return objects;
        }
        
        public void Add(TData data)
        {
            DataContext.AddObject(TableName, data);
        }        
        
        public void Update(TData data)
        {
            Update(data, true);
        }

        private void Update(TData data, bool resetContext)
        {
            // A reset drops the old context together with any Add or Delete that was staged on it
            // and not yet saved.
            if (resetContext) ReSetServiceContext();
            // The "*" ETag makes the update unconditional, so it overwrites the row even if it
            // changed since it was read.
            DataContext.AttachTo(TableName, data, "*");
            DataContext.UpdateObject(data);
        }

        /// <summary>
        /// Resets the context once so every entity is staged on the same context; the caller must
        /// still call Save.
        /// </summary>
        public void Update(IEnumerable<TData> entities)
        {
            ReSetServiceContext();
            foreach(var e in entities)
            {
                Update(e,false);
            }
        }
        
        public void Delete(TData data)
        {
            Delete(data, true);
        }

        private void Delete(TData data, bool resetContext)
        {
            if (resetContext) ReSetServiceContext();
            DataContext.AttachTo(TableName, data, "*");
            DataContext.DeleteObject(data);
        }
        
        public void Delete(IEnumerable<TData> records)
        {
            ReSetServiceContext();
            var count = 0;
            foreach (var entity in records)
            {
                count++;
                Delete(entity, false);
                if (count%100 == 0)
                {
                    Save(SaveChangesOptions.Batch);
                }
            }
            if (count%100 != 0)
            {
                Save(SaveChangesOptions.Batch);
            }
        }

        public void Save()
        {
            DataContext.SaveChangesWithRetries();
        }

        public void Save(SaveChangesOptions saveOptions)
        {
            DataContext.SaveChangesWithRetries(saveOptions);
        }
        
        /// <summary>
        /// Deletes all entities in the table. Very, very slow.
        /// </summary>
        public void Clear()
        {
            // Loads the entities into memory and groups them by PartitionKey, so each call to
            // Delete batches rows from a single partition only.
            var entities = DataContext.CreateQuery<TData>(TableName).ToList();
            var partitions = entities.GroupBy(e => e.PartitionKey);
            foreach (var part in partitions)
            {
                Delete(part);
            }            
        }
    }
}

using System;
using GALDALOR.Sesam.Cloud.Core.Azure.Account;
using GALDALOR.Sesam.Cloud.Core.Azure.Storage.Table;
using Microsoft.WindowsAzure.Storage.Table.DataServices;

namespace GALDALOR.Sesam.Cloud.Core.Azure.Helpers.ActivityLog
{
    [Serializable]
    public class ActivityLogHelper : IActivityLogHelper
    {
        /// <summary>
        /// Azure Table name to log data to
        /// </summary>
        public const string TableName = "timelog";

        /// <summary>
        /// Azure table to log data to
        /// </summary>
        private readonly TableHandler<TimestampTableEntity> _table;

        /// <summary>
        /// Instantiates an activity log helper
        /// </summary>
        /// <param name="accountInfo">Account information for the account to use for logging</param>
        public ActivityLogHelper(AccountInfo accountInfo)
        {
            // The third argument is passed as false; its meaning lies in TableHandler and is not
            // restated here.
            _table = new TableHandler<TimestampTableEntity>(TableName, accountInfo, false);
        }

        /// <summary>
        /// Logs a new timestamp to the timelog
        /// </summary>
        /// <param name="sender">Sender's name</param>
        /// <param name="eventName">Name of the event</param>
        /// <param name="jobId">The task's job ID</param>
        /// <param name="groupId">The task's group ID</param>
        /// <param name="taskId">The ID of the task associated with the timestamp</param>
        /// <param name="nodeInfo">Description of the node running the task</param>
        /// <param name="timestamp">The timestamp</param>
        public void LogTimestamp(string sender, string eventName, string jobId, string groupId, string taskId,
                                 string nodeInfo, DateTime timestamp)
        {
            // Only queues the entity in the handler; nothing reaches the table until Save is
            // called.
            _table.Add(new TimestampTableEntity(sender, eventName, jobId, groupId, taskId, nodeInfo, timestamp));
        }

        /// <summary>
        /// Saves changes in the Azure storage table
        /// </summary>
        public void Save()
        {
            _table.Save();
        }
    }

    /// <summary>
    /// A timestamp table entity
    /// </summary>
    [Serializable]
    public class TimestampTableEntity : TableServiceEntity
    {
        /// <summary>
        /// Instantiates a timestamp entity
        /// </summary>
        public TimestampTableEntity()
        {
        }

        /// <summary>
        /// Instantiates a timestamp entity
        /// </summary>
        /// <param name="sender">Sender's name</param>
        /// <param name="eventName">Name of event</param>
        /// <param name="jobId">The job's id</param>
        /// <param name="groupId">The task's group id</param>
        /// <param name="taskId">The task's id</param>
        /// <param name="nodeInfo">Description of node running the task</param>
        /// <param name="timestamp">The DateTime to set as the event's timestamp</param>
        public TimestampTableEntity(string sender, string eventName, string jobId, string groupId, string taskId,
                                    string nodeInfo, DateTime timestamp)
        {
            // Nulls become empty strings so the keys built below never contain the text of a null
            // and every column is written.
            Sender = sender ?? string.Empty;
            EventName = eventName ?? string.Empty;
            JobId = jobId ?? string.Empty;
            GroupId = groupId ?? string.Empty;
            TaskId = taskId ?? string.Empty;
            NodeInfo = nodeInfo ?? string.Empty;
            // Stored in UTC so entries from nodes in different time zones compare directly; an
            // Unspecified kind is treated as local time by ToUniversalTime.
            TimestampLogged = timestamp.ToUniversalTime();

            // A table partition key cannot be empty, so entries without a job share the "-"
            // partition.
            PartitionKey = string.IsNullOrEmpty(JobId) ? "-" : JobId;
            // Row keys are not unique per call: logging the same sender, event and task twice in
            // one job yields the same key, e.g. "Worker: Started (7)".
            if (string.IsNullOrEmpty(TaskId))
                RowKey = string.Format("{0}: {1}", Sender, EventName);
            else
                RowKey = string.Format("{0}: {1} ({2})", Sender, EventName, TaskId);
        }

        public string Sender { get; set; }
        public string EventName { get; set; }
        public string JobId { get; set; }
        public string GroupId { get; set; }
        public string TaskId { get; set; }
        public string NodeInfo { get; set; }
        public DateTime TimestampLogged { get; set; }
    }
}

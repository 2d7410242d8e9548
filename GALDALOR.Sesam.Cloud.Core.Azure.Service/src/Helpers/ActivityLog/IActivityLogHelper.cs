/*
 * Contract for recording timestamped events by job, group, task and node, with a separate Save.
 */
using System;

namespace GALDALOR.Sesam.Cloud.Core.Azure.Helpers.ActivityLog
{
    public interface IActivityLogHelper
    {
        void LogTimestamp(string sender, string eventName, string jobId, string groupId, string taskId, string nodeInfo, DateTime timestamp);
        void Save();
    }
}

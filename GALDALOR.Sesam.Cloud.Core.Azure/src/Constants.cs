using System;
using System.IO;

namespace GALDALOR.Sesam.Cloud.Core.Azure
{
    public class Constants
    {
        public const int Kb = 1024;

        /// <summary>
        /// 48 * 1024 = 49152 bytes. AzureQueue.Put moves any IQueueable message larger than this
        /// into blob storage.
        /// </summary>
        public const int MaxQueueMessageSize = 48 * Kb;

        public const int DefaultQueueConnectionLimit = 20;

        /// <summary>
        /// This is the largest number of entities that one table batch save may hold.
        /// </summary>
        public const int MaxTableSaveBatchSize = 100;

        /// <summary>
        /// Used when specifying no particular deployment, a.k.a. all deployments.
        /// </summary>
        public const string AllDeployments = "";

        public const string DefaultServiceName = "DefaultService";

        /// <summary>
        /// Directory/container containing shared applications. Clients should have read/list access to it.
        /// </summary>
        public const string SharedApplications = "Shared";
        
        public const string JobSchedulingQueue = "scheduling-queue";

        #region TableNames
        public const string TaskStatusInfoTable = "TaskStatusInfo";

        public const string JobStatusInfoTable = "JobStatusInfo";

        public const string ServiceRunInfoTable = "ServiceRunInfo";

        public const string ProcessorStatusInfoTable = "ProcessorStatusInfo";

        public const string TaskResultTable = "TaskResults";

        public const string ServiceConfigurationTable = "ServiceConfigurations";
        #endregion

        public const string LicenseDirectory = @"C:\FlexLM";
        public const string LicenseBlobName = "app-licenses";
        
        public const string DefaultApplicationDeploymentRootDirectory = @"C:\SesamCloud\AppRoot";
        public const string DefaultWorkspacesDirectory = @"C:\MELVENIX\Workspaces";
        /// <summary>
        /// Measured in seconds, unlike the scheduling intervals below, which are in minutes.
        /// </summary>
        public const int DefaultExecutionWorkerProgressLogInterval = 15; // Seconds

        public const int DefaultTaskMonitoringInterval = 10; // Minutes
        public const int DefaultTaskSchedulingInterval = 10; // Minutes

        // Max concurrent jobs to run per one run of the job scheduler. Used to override default dispatching algorithm in optimization jobs
        public const int DefaultMaxConcurrentJobsPerScheduler = 10;

        /// <summary>
        /// The name of the Membership Table.
        /// </summary>
        public const String MembershipTableName = "Membership";

        /// <summary>
        /// The name of the Role Table
        /// </summary>
        public const String RoleTableName = "Roles";

        /// <summary>
        /// This value is in milliseconds, so 5000 is five seconds.
        /// </summary>
        public const int JobProgressTimeInterval = 5000;

        /// <summary>
        /// This is the base address for named-pipe endpoints, which are reachable only from the
        /// local machine.
        /// </summary>
        public const string IpcBaseAddress = "net.pipe://localhost";

        /// <summary>
        /// Measured in hours, so 24 is one full day.
        /// </summary>
        public const int DefaultWorkTimeout = 24; // Hours

        /// <summary>
        /// Default number of times to retry when attempting an operation that can fail.
        /// </summary>
        public const int DefaultRetryCount = 20;

        /// <summary>
        /// Default number of milliseconds to wait between retries.
        /// </summary>
        public const int DefaultRetryInterval = 500;

        // Backup directory for Job deletion
        public const string BackupDirectory = "backups";
    }
}

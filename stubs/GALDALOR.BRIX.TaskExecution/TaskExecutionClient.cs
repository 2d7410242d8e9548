// Stand-in for the maker's task execution library (GALDALOR.BRIX.TaskExecution): the client that queues jobs on the
// shared TaskProcessor and aborts them by id.
using System;

namespace GALDALOR.BRIX.TaskExecution
{
    public class TaskExecutionClient
    {
        /// <summary>Queues the job; with startProcessing the processor is started if it is not running yet.</summary>
        public void QueueJob(TaskExecutionJob job, bool startProcessing)
        {
            job.CaptureContext();
            TaskProcessor.Enqueue(job, startProcessing);
        }

        /// <summary>Aborts a queued or running job: a queued one ends Cancelled at once, a running one when its task
        /// next calls CheckIfSuspendOrAbort (or between its tasks).</summary>
        public void Abort(Guid jobId)
        {
            TaskProcessor.Abort(jobId);
        }
    }
}

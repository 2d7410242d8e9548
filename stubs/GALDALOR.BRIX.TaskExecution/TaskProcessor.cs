// Stand-in for the maker's task execution library (GALDALOR.BRIX.TaskExecution): the shared processor. A pool of Count
// background worker threads takes queued jobs in order; each job runs all its tasks on one worker, so up to Count jobs
// run at once. Start is idempotent (both job classes call it from their static constructors).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GALDALOR.BRIX.TaskExecution
{
    public static class TaskProcessor
    {
        private static readonly object Sync = new object();
        private static readonly Queue<TaskExecutionJob> Queue = new Queue<TaskExecutionJob>();
        private static readonly Dictionary<Guid, TaskExecutionJob> Jobs = new Dictionary<Guid, TaskExecutionJob>();
        private static readonly List<Thread> Workers = new List<Thread>();
        private static Action<TaskExecutionEvent> processorEvent;
        private static int count = Math.Max(1, Environment.ProcessorCount);
        private static bool started;
        private static bool terminating;
        private static int running;

        /// <summary>Number of jobs run in parallel.</summary>
        public static int Count
        {
            get { lock (Sync) return count; }
            set
            {
                lock (Sync)
                {
                    count = Math.Max(1, value);
                    if (started) AddWorkers();
                    Monitor.PulseAll(Sync);
                }
            }
        }

        public static void Start(Action<TaskExecutionEvent> onProcessorEvent)
        {
            lock (Sync)
            {
                if (onProcessorEvent != null && (processorEvent == null || !processorEvent.GetInvocationList().Contains(onProcessorEvent)))
                    processorEvent += onProcessorEvent;
                if (started) return;
                started = true;
                terminating = false;
                AddWorkers();
            }
        }

        /// <summary>Stops the workers. With waitUntilQueueIsEmpty the queued jobs run first; otherwise they end
        /// Cancelled and the running jobs are aborted. Returns when the workers have stopped.</summary>
        public static void Terminate(bool waitUntilQueueIsEmpty)
        {
            Thread[] workers;
            var dropped = new List<TaskExecutionJob>();
            var aborted = new List<TaskExecutionJob>();
            lock (Sync)
            {
                if (!started) return;
                if (!waitUntilQueueIsEmpty)
                {
                    dropped.AddRange(Queue);
                    Queue.Clear();
                    aborted.AddRange(Jobs.Values.Except(dropped));
                }
                terminating = true;
                Monitor.PulseAll(Sync);
                workers = Workers.ToArray();
            }
            // The jobs raise their events outside Sync: a handler may queue or abort a job.
            foreach (var job in aborted)
                job.RequestAbort();
            foreach (var job in dropped)
                Finished(job, true);
            foreach (var worker in workers)
                if (worker != Thread.CurrentThread) worker.Join();
            lock (Sync)
            {
                started = false;
                terminating = false;
            }
        }

        internal static void Enqueue(TaskExecutionJob job, bool startProcessing)
        {
            lock (Sync)
            {
                Jobs[job.JobId] = job;
                Queue.Enqueue(job);
                Monitor.PulseAll(Sync);
            }
            if (startProcessing) Start(null);
        }

        internal static void Abort(Guid jobId)
        {
            TaskExecutionJob job;
            bool queued;
            lock (Sync)
            {
                if (!Jobs.TryGetValue(jobId, out job)) return;
                queued = Queue.Contains(job);
                if (queued)
                {
                    var rest = Queue.Where(j => j != job).ToList();
                    Queue.Clear();
                    foreach (var j in rest) Queue.Enqueue(j);
                }
            }
            if (queued)
                Finished(job, true);
            else
                job.RequestAbort();
        }

        internal static void RaiseProcessorEvent(TaskExecutionEvent e)
        {
            var handler = processorEvent;
            if (handler != null) handler(e);
        }

        private static void Finished(TaskExecutionJob job, bool drop)
        {
            if (drop) job.Drop();
            lock (Sync)
            {
                Jobs.Remove(job.JobId);
            }
        }

        // Called under Sync.
        private static void AddWorkers()
        {
            while (Workers.Count < count)
            {
                var worker = new Thread(Work) { IsBackground = true, Name = "TaskProcessor worker " + (Workers.Count + 1) };
                Workers.Add(worker);
                worker.Start();
            }
        }

        private static void Work()
        {
            while (true)
            {
                TaskExecutionJob job;
                lock (Sync)
                {
                    // A worker beyond Count leaves when it is idle; one leaves at Terminate once the queue is empty.
                    while (Queue.Count == 0 || running >= count)
                    {
                        if ((terminating && Queue.Count == 0) || Workers.Count > count)
                        {
                            Workers.Remove(Thread.CurrentThread);
                            return;
                        }
                        Monitor.Wait(Sync);
                    }
                    job = Queue.Dequeue();
                    running++;
                }
                try
                {
                    job.Execute();
                }
                finally
                {
                    lock (Sync)
                    {
                        running--;
                        Monitor.PulseAll(Sync);
                    }
                    Finished(job, false);
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zennevia.Threading.Tasks
{
    /// <summary>
    /// Runs queued tasks on the thread pool, never more than the given number at once, in the
    /// order they were queued.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly int _maximumConcurrencyLevel;
        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();
        /// <summary>
        /// Pool work items currently taking tasks from the queue; guarded by _tasks.
        /// </summary>
        private int _runningWorkers;

        [ThreadStatic]
        private static bool _currentThreadIsWorker;

        public LimitedConcurrencyLevelTaskScheduler(int maximumConcurrencyLevel)
        {
            _maximumConcurrencyLevel = maximumConcurrencyLevel;
        }

        public override int MaximumConcurrencyLevel
        {
            get { return _maximumConcurrencyLevel; }
        }

        protected override void QueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                if (_runningWorkers < _maximumConcurrencyLevel)
                {
                    _runningWorkers++;
                    ThreadPool.UnsafeQueueUserWorkItem(_ => RunTasks(), null);
                }
            }
        }

        /// <summary>
        /// Takes tasks from the queue until it is empty, then ends the work item.
        /// </summary>
        private void RunTasks()
        {
            _currentThreadIsWorker = true;
            try
            {
                while (true)
                {
                    Task task;
                    lock (_tasks)
                    {
                        if (_tasks.Count == 0)
                        {
                            _runningWorkers--;
                            return;
                        }
                        task = _tasks.First.Value;
                        _tasks.RemoveFirst();
                    }
                    TryExecuteTask(task);
                }
            }
            finally
            {
                _currentThreadIsWorker = false;
            }
        }

        /// <summary>
        /// A task may run inline only on a thread that already runs this scheduler's tasks, so the
        /// limit holds.
        /// </summary>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (!_currentThreadIsWorker)
                return false;

            if (taskWasPreviouslyQueued && !TryDequeue(task))
                return false;

            return TryExecuteTask(task);
        }

        protected override bool TryDequeue(Task task)
        {
            lock (_tasks)
            {
                return _tasks.Remove(task);
            }
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (_tasks)
            {
                return _tasks.ToArray();
            }
        }
    }
}

using System.Collections.Generic;

namespace Dravobex.ContentCentral.ContentDirector.Domain.BackgroundTaskQueue
{
    /// <summary>
    /// Runs queued tasks one at a time in FIFO order. The running task stays at the head until it
    /// completes, so Count includes it.
    /// </summary>
    public class BackgoundTaskQueue : Queue<BackgoundTask>
    {
        #region Constructors

        public BackgoundTaskQueue()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Queue a background task for execution
        /// </summary>
        public new void Enqueue(BackgoundTask t)
        {
            lock (_sync)
            {
                // Add the task to the queue
                base.Enqueue(t);

                // Execute the next task (doesn't do anything if another task is already executing)
                if (_nextTask == null)
                {
                    ExecuteNextTask();
                }
            }
        }

        #endregion

        #region Private Methods

        private void ExecuteNextTask()
        {
            lock (_sync)
            {
                // Don't do anything if a task is already executing
                if (_nextTask != null)
                {
                    return;
                }

                // Execute the next task in the queue
                _nextTask = Peek();
                // The handler removes the finished task from the queue and starts the next one,
                // chaining the tasks without a dispatcher loop.
                _nextTask.RunWorkerCompleted += (sender, e) =>
                {
                    lock (_sync)
                    {
                        // Stop tracking the executed task
                        _nextTask = null;

                        // Remove the executed task from the queue
                        Dequeue();

                        // If there is anything left in the queue, execute the next task
                        if (Count > 0)
                        {
                            // The lock is re-entrant on the same thread, so re-entering it here
                            // does not deadlock.
                            ExecuteNextTask();
                        }
                    }
                };
                _nextTask.RunWorkerAsync();
            }
        }

        #endregion

        #region Private Fields

        // A lock to synchronize access to the queue
        static readonly object _sync = new object();

        // A reference to the task being executed
        BackgoundTask _nextTask = null;

        #endregion
    }
}

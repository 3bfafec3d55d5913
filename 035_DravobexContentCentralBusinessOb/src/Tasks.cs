using System;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class Tasks
    {
        /// <summary>
        /// Executes the specified action after a specified number of milliseconds.
        /// </summary>
        public static async Task ExecuteAfterDelay(Action action, int millisecondsDelay)
        {
            // A negative delay other than -1 throws, and an exception from action faults the
            // returned task.
            await Task.Delay(millisecondsDelay);
            action();
        }
    }
}

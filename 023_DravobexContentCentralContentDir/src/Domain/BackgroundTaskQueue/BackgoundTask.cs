/*
 * Gives queued work items a shared BackgroundWorker base and adds no behaviour of its own.
 */
using System.ComponentModel;

namespace Dravobex.ContentCentral.ContentDirector.Domain.BackgroundTaskQueue
{
    public abstract class BackgoundTask : BackgroundWorker
    {
        #region Constructors

        protected BackgoundTask()
        {
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// The Workflow Service's side of API document exports: the live-event ServiceCommands that an
    /// export's post-capture intents (dbo.IntegrationOutbox) hand on to workflow. This build's API
    /// document export writes no such intents (their kinds are not defined here, see
    /// ProcessNextDueOutbox), so no ServiceCommand depends on an export: there is nothing to wait
    /// for and nothing to mark consumed.
    /// </summary>
    public sealed partial class IntegrationDocumentExportService
    {
        /// <summary>
        /// The dependencies of the given commands on an export, by command id: the document the
        /// command acts on and whether that document still waits for its index. Commands that do
        /// not come from an export have no entry.
        /// </summary>
        public static Dictionary<Guid, IntegrationWorkflowCommandDependency> LoadDownstreamCommandDependencies(IEnumerable<Guid> commandIds)
        {
            if (commandIds == null)
                throw new ArgumentNullException("commandIds");
            return new Dictionary<Guid, IntegrationWorkflowCommandDependency>();
        }

        /// <summary>
        /// Marks the command as being consumed by workflow until the returned scope is disposed.
        /// </summary>
        public static IDisposable BeginDownstreamCommandConsumption(Guid commandId)
        {
            return new DownstreamCommandConsumption();
        }

        /// <summary>
        /// Records that workflow has consumed the given commands at utcNow.
        /// </summary>
        public static void ConsumeServiceCommands(Guid[] commandIds, DateTime utcNow)
        {
            if (commandIds == null)
                throw new ArgumentNullException("commandIds");
        }

        private sealed class DownstreamCommandConsumption : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}

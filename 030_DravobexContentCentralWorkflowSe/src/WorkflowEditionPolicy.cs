/*
 * Maps a licensed edition to two yes/no feature checks: Trial and Enterprise may run both live
 * workflow and packet/work-queue processing, Professional only packet/work-queue, and any other
 * edition neither.
 */
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WorkflowService
{
    // Decides which workflow features the service may run for a licensed edition.
    internal static class WorkflowEditionPolicy
    {
        internal static bool MayProcessLiveWorkflow(ContentCentralEdition edition)
        {
            return edition == ContentCentralEdition.Trial || edition == ContentCentralEdition.Enterprise;
        }

        internal static bool MayProcessPacketAndWorkQueue(ContentCentralEdition edition)
        {
            switch (edition)
            {
                case ContentCentralEdition.Trial:
                case ContentCentralEdition.Enterprise:
                    return true;
            }
            // Trial and Enterprise have already returned above.
            return edition == ContentCentralEdition.Professional;
        }
    }
}

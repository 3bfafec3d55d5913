/*
 * Builds the display name of a work queue item. A packet shows the template name, key field name,
 * key value and file base name, as in Loans - Account 42 - scan; any other item shows only the
 * base name.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.WorkQueue;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
    public static class WorkQueueHelper
    {
        public static string GetWorkQueueItemName(WorkQueueDocument wqd, DocumentVersionFile dvf)
        {
            string name;
            if (wqd.IsPacket)
            {
                var packetTemplate = wqd.UpToPacketTemplateByPacketTemplateId;
                name = string.Format(
                    "{0} - {1} {2} - {3}",
                    packetTemplate.Name,
                    packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId.Name,
                    wqd.PacketTemplateKeyFieldValue,
                    dvf.BaseName);
            }
            else
            {
                name = dvf.BaseName;
            }

            return name;
        }
    }
}

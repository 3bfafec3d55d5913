/*
 * User-control view that redirects to a document's packet, with an optional template id.
 */
using Dravobex.ContentCentral.WebUI.Base;
using System;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface ViewPacketView_I : IUserControlViewBase
    {
        void RedirectToPacket(Guid documentId, Guid? packetTemplateId);
    }
}

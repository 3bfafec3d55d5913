/*
 * On a normal render, finds the packet that the current document belongs to and tells the view to
 * redirect there. It loops over the packet templates linked to the document's doc type and stops
 * at the first one whose key field has a value in this document. It throws when the doc type has
 * no packet templates or no template yields a key value. A missing item id or a document without
 * data produces no redirect and no error.
 */
using System;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class ViewPacketPresenter : LocalUserControlMaterialDesignPresenter
    {
        private ViewPacketView_I _localView { get; set; }

        public ViewPacketPresenter(ViewPacketView_I view,
            NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData: formData, isAjax: isAjax)
        {
            _localView = view;

            if (!isAjax)
            {
                Guid? contentItemId = GetCurrentActionItemId();

                // Unlike View History, a missing id or an empty document here leaves the control
                // without a redirect instead of throwing.
                if (contentItemId.HasValue)
                {
                    Document doc = GetDocumentFromIdByContentLocation(contentItemId);

                    if (doc != null && doc.es.HasData)
                    {
                        // A doc type with no linked packet templates cannot lead to any packet.
                        if (doc.UpToDocTypeByDocTypeId.PacketTemplateDocTypeCollectionByDocTypeId.Count == 0) {
                            throw new Exception(Resources.viewpacket_NoAssociatedPackets);
                        }

                        string keyFieldValue = null;

                        DocType docType = doc.UpToDocTypeByDocTypeId;

                        Guid? packetTemplateId = null;

                        // Templates are tried in collection order. For example, if the first
                        // template's key field is empty in this document and the second's is not,
                        // the second template's id is used.
                        foreach (PacketTemplateDocType packetTemplateDocType in docType.PacketTemplateDocTypeCollectionByDocTypeId)
                        {
                            keyFieldValue = WebUI.PacketList.PacketHelper.GetKeyFieldValueForPacketKeyFieldAndDocument(docType.Id.Value, packetTemplateDocType.UpToPacketTemplateByPacketTemplateId.KeyDocTypeFieldId.Value, doc);

                            if (!string.IsNullOrEmpty(keyFieldValue)) {
                                packetTemplateId = packetTemplateDocType.PacketTemplateId.Value;
                                break;
                            }

                        }

                        // If every template's key value was empty, there is no packet to open.
                        if (string.IsNullOrEmpty(keyFieldValue))
                        {
                            throw new Exception(Resources.viewpacket_NoAssociatedPackets);
                        }

                        // The matched template id is passed with the document id.
                        _localView.RedirectToPacket(doc.Id.Value, packetTemplateId);
                    }
                }
            }
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Builds the QCard that a capture request starts from, or reuses an existing one.
 * CreateOrUpdateQCard maps the capture type to a workflow capture source. For direct-scan captures
 * it tries to reuse the QCard tied to the scan session in _formData. It then applies one atomic
 * set-up call, chosen by capture type and coding time, and saves. For pre-capture packet captures
 * it instead creates one saved QCard per packet template doc type through
 * AttachPacketDocTypeQCardToQCardCollection. Those go into the out collection, while the returned
 * QCard is left unconfigured and unsaved. Both methods need _currentUser to have an Id.
 */
using System;
using System.Collections.Generic;
using System.Web;
using EntitySpaces.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Intuit.Ipp.Data;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public partial class CapturePagePresenter : Dravobex.ContentCentral.WebUI.MaterialDesign.Base.LocalMaterialDesignPresenter
    {
        #region Private Methods

        /// <summary>
        /// Returns the QCard and always hands back a fresh qcardCollection, which is filled only
        /// for pre-capture packets. Any nullable argument that a chosen branch reads with .Value
        /// must be set, or that branch throws.
        /// </summary>
        private QCard CreateOrUpdateQCard(
            CaptureType captureType,
            Guid? docTypeId,
            Guid? packetTemplateId,
            QCardCodingTime? codingTime,
            QCardQueueType queueDestination,
            int pagesPerDoc,
            bool performLookupAtCapture,
            Dictionary<Guid, String> dFields,
            Dictionary<Guid, Guid> dApprovalProcesses,
            Dictionary<Guid, Guid> dApprovalProcessUsers,
            bool forceCreateNewIfDirectScan,
            out QCardCollection qcardCollection)
        {
            // The QCard default covers capture types that the switch does not list, such as
            // DocTypeQCard and QCardPacket.
            WorkflowTrigger.TriggerType.CaptureSourceType csType = WorkflowTrigger.TriggerType.CaptureSourceType.QCard;
            switch (captureType)
            {
                case CaptureType.QCard:
                    csType = WorkflowTrigger.TriggerType.CaptureSourceType.QCard;
                    break;

                case CaptureType.DirectScan:
                case CaptureType.DirectScanAppend:
                case CaptureType.DirectScanReplace:
                    csType = WorkflowTrigger.TriggerType.CaptureSourceType.DirectScan;
                    break;

                case CaptureType.DirectScanZonal:
                    csType = WorkflowTrigger.TriggerType.CaptureSourceType.Zonal;
                    break;

                case CaptureType.Form:
                    csType = WorkflowTrigger.TriggerType.CaptureSourceType.CaptureFormSubmission;
                    break;
            }

            QCard qcard = null;

            bool directScanAppendOrReplace = captureType == CaptureType.DirectScanAppend || captureType == CaptureType.DirectScanReplace;

            // Only the direct-scan family may reuse an existing QCard, and
            // forceCreateNewIfDirectScan turns even that off.
            if ((captureType == CaptureType.DirectScan || captureType == CaptureType.DirectScanZonal || directScanAppendOrReplace) && !forceCreateNewIfDirectScan)
            {
                // attempt to load the existing QCard first
                Guid? directScanSessionGuid = KeyValueUtility.GetDirectScanSessionGuidFromCollection(_formData);

                // If the session guid is absent or no DirectScan row matches, qcard stays null and
                // a new one is created below.
                if (directScanSessionGuid != null)
                {
                    DirectScan ds = new DirectScan();

                    if (ds.LoadByPrimaryKey(directScanSessionGuid.Value))
                    {
                        qcard = ds.UpToQCardByQCardId;
                    }
                }
            }

            if (qcard == null)
            {
                qcard = new QCard();
                qcard.AddNew();
            }

            // The collection is replaced on every call, so callers never see entries from an
            // earlier call.
            qcardCollection = new QCardCollection();

            if (captureType == CaptureType.DocTypeQCard)
            {
                qcard.SetChangeDocTypeAtomic(_currentUser.Id.Value, docTypeId.Value, false);
                qcard.Save();
            }
            else if (directScanAppendOrReplace)
            {
                // Append and replace need the target document guid in the form data; .Value throws
                // if it is missing.
                Guid docGuid = KeyValueUtility.GetDocumentGuidFromCollection(_formData).Value;

                if (captureType == CaptureType.DirectScanAppend)
                {
                    OnDemandComboBoxValue oDemValuePos = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, _localView.GetIdForDirectScanAppendReplacePositionList());

                    // Only a selected value equal to the text of DirectScanAppendPosition.Before
                    // gives true. No selection or any other value appends after the document.
                    bool appendPosistionIsBefore = (oDemValuePos != null && oDemValuePos.Value == DirectScanAppendPosition.Before.ToString());

                    qcard.SetAppendAtomic(_currentUser.Id.Value, docTypeId.Value, docGuid, false, appendPosistionIsBefore, null);
                }
                else
                {
                    qcard.SetReplaceAtomic(_currentUser.Id.Value, docTypeId.Value, docGuid, false, null);
                }

                qcard.Save();
            }
            else if (codingTime != null)
            {
                switch (codingTime.Value)
                {
                    case QCardCodingTime.PreCapture:
                        if (captureType == CaptureType.QCardPacket)
                        {
                            PacketTemplateDocType ptdt = new PacketTemplateDocType();

                            // The primary doc type of the packet template is attached first. The
                            // loop below then skips that doc type so it is not attached twice.
                            if (ptdt.LoadByPrimaryByPacketTemplate(packetTemplateId.Value))
                            {
                                AttachPacketDocTypeQCardToQCardCollection(ptdt, ref qcardCollection, dFields, dApprovalProcesses, dApprovalProcessUsers, csType, performLookupAtCapture);
                            }

                            PacketTemplateDocTypeCollection ptdtCol = new PacketTemplateDocTypeCollection();

                            if (ptdtCol.LoadByPacketTemplate(packetTemplateId.Value))
                            {
                                foreach (PacketTemplateDocType ptdtc in ptdtCol)
                                {
                                    if (ptdt.DocTypeId.Value != ptdtc.DocTypeId.Value)
                                    {
                                        AttachPacketDocTypeQCardToQCardCollection(ptdtc, ref qcardCollection, dFields, dApprovalProcesses, dApprovalProcessUsers, csType, performLookupAtCapture);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The negated performLookupAtCapture is passed on as given; the same
                            // pattern is used in the versatile branch.
                            qcard.SetCreatePreCaptureAtomic(null, _currentUser.Id.Value, docTypeId.Value, dFields, dApprovalProcesses, dApprovalProcessUsers, pagesPerDoc, !performLookupAtCapture, false, csType, null, null, false);
                            qcard.Save();
                        }
                        break;

                    case QCardCodingTime.PostCapture:
                        qcard.SetCreatePostCaptureAtomic(null, _currentUser.Id.Value, pagesPerDoc, csType, false);

                        // Only plain and zonal direct scans store the doc type on a post-capture
                        // QCard; other capture types leave it as the call set it.
                        if (captureType == CaptureType.DirectScan || captureType == CaptureType.DirectScanZonal)
                        {
                            qcard.DocTypeId = docTypeId;
                        }
                        qcard.Save();
                        break;

                    case QCardCodingTime.Versatile:
                        qcard.SetCreateVersatileAtomic(null, _currentUser.Id.Value, docTypeId.Value, queueDestination, dFields, dApprovalProcesses, dApprovalProcessUsers, pagesPerDoc, !performLookupAtCapture, false, csType, false);
                        qcard.Save();
                        break;

                    case QCardCodingTime.OcrOnly:
                        qcard.SetCreateOcrOnlyAtomic(null, _currentUser.Id.Value, docTypeId.Value, pagesPerDoc, csType, false);
                        qcard.Save();
                        break;
                }
            }

            return qcard;
        }

        private void AttachPacketDocTypeQCardToQCardCollection(PacketTemplateDocType ptdt, ref QCardCollection qcardCollection, Dictionary<Guid, String> dFields, Dictionary<Guid, Guid> dApprovalProcesses, Dictionary<Guid, Guid> dApprovalProcessUsers, WorkflowTrigger.TriggerType.CaptureSourceType captureSource, bool performLookupAtCapture)
        {
            // Remaps each field key for this doc type. If the doc type has a field linked to
            // global field G, then entry G→"x" becomes that field's Id→"x"; otherwise the key is
            // kept. Add throws if two keys end up the same.
            Dictionary<Guid, String> thisDTDFields = new Dictionary<Guid, String>();

            foreach (KeyValuePair<Guid, String> kvp in dFields)
            {
                DocTypeField dtfTest = new DocTypeField();
                if (dtfTest.LoadByGlobalField(ptdt.DocTypeId.Value, kvp.Key))
                {
                    thisDTDFields.Add(dtfTest.Id.Value, kvp.Value);
                }
                else
                {
                    thisDTDFields.Add(kvp.Key, kvp.Value);
                }
            }

            QCard qcard = new QCard();
            // Packet QCards pass 0 where the single-QCard path passes pagesPerDoc. The approval
            // dictionaries are passed unchanged to every doc type.
            qcard.SetCreatePreCaptureAtomic(null, _currentUser.Id.Value, ptdt.DocTypeId.Value, thisDTDFields, dApprovalProcesses, dApprovalProcessUsers, 0, !performLookupAtCapture, false, captureSource, null, null, false);
            qcard.Save();

            // The new QCard is saved first and then attached to the caller's collection, which is
            // passed by ref.
            qcardCollection.AttachEntity(qcard);
        }
        #endregion
    }
}
